// Stand-in for UnityEngine.LayerMask: a 32-bit layer bit mask.
namespace UnityEngine
{
	public struct LayerMask
	{
		int m_mask;

		public int value { get { return m_mask; } set { m_mask = value; } }

		public static implicit operator int(LayerMask m) { return m.m_mask; }
		public static implicit operator LayerMask(int v) { LayerMask m = new LayerMask(); m.m_mask = v; return m; }
	}
}
