/// <summary>
/// Effect an item applies when used: an effect id (or, for shop items, an item id) and its level.
/// </summary>
public class UseEffect {
	public string effectId;
	public int effectLevel;
	public string desc;

	public UseEffect(string effectId, int effectLevel) {
		this.effectId = effectId;
		this.effectLevel = effectLevel;
	}

	public string getDesc() {
		if(desc != null) {
			return desc;
		}
		return effectId + " " + effectLevel;
	}
}
