using UnityEngine;

//bloom is an effect that centers around emissive surface colors on a material
public class BloomObject : MonoBehaviour 
{
	/// <summary>
	/// Bloom tint for this object; white unless set.
	/// </summary>
	public Color BloomColor = Color.white;
}
