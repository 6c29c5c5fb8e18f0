/*
 * Lists the collider shape kinds a value can name, plus None.
 */
namespace Fusion.Addons.KCC
{
	public enum EColliderType
	{
		None,
		Sphere,
		Capsule,
		Box,
		Mesh,
		Terrain,
	}
}
