/// <summary>
/// Told by the quad tree stream when a node's meshes are loaded and when a node enters or leaves
/// the active range.
/// </summary>
public interface QuadTreeStreamHandler {
	void onMeshInstancesLoaded(MeshInstance[] meshInstances);
	void onBecameActive(QuadNode node);
	void onBecameInactive(QuadNode node);
}
