// Stand-in for Unity 4's `collider` and `rigidbody` shortcut properties on Component and GameObject.
namespace UnityEngine
{
	public partial class Component
	{
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
	}

	public partial class GameObject
	{
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
	}
}
