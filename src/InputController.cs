/*
 * Reads the axes and keys once per frame into an InputPacket and broadcasts it through the static
 * UpdateInput event, so listeners never poll Unity input themselves.
 */
using UnityEngine;

public struct InputPacket{
	public float x;
	public float y;
	public bool shoot;
	public bool shootHold;
	public bool boost;
	public bool roll;

	public InputPacket(float x, float y, bool shoot, bool shootHold, bool boost, bool roll){
		this.x 			= x;
		this.y 			= y;
		this.shoot 		= shoot;
		this.shootHold	= shootHold;
		this.boost 		= boost;
		this.roll		= roll;
	}
}

public class InputController : MonoBehaviour {

	public delegate void InputHandler(InputPacket i);
	public static event InputHandler UpdateInput;

	private InputPacket packet;

	void updateInputPacket(){
		// shoot is true only on the frame Space goes down, while shootHold stays true as long as
		// Space is held. X, used here for boost, is the same key GameManager reads to start and
		// restart.
		packet = new InputPacket(Input.GetAxis("Horizontal"),
								 Input.GetAxis("Vertical"),
								 Input.GetKeyDown(KeyCode.Space),
								 Input.GetKey(KeyCode.Space),
								 Input.GetKey(KeyCode.X),
								 Input.GetKey(KeyCode.Z)
		);
	}

	// Update is called once per frame
	void Update () {
		updateInputPacket();

		if(UpdateInput != null){
			UpdateInput(packet);
		}
	}
}
