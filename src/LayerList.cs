/// <summary>
/// A set of layers kept as a bit mask, e.g. the layers a weapon's effects can hit.
/// </summary>
public class LayerList {
	public int layerMask;

	public LayerList() {
	}

	public void addLayer(int layer) {
		layerMask |= 1 << layer;
	}

	public bool containsLayer(int layer) {
		return (layerMask & (1 << layer)) != 0;
	}
}
