/// <summary>
/// Source of flat attribute bonuses added on top of an attribute's base value.
/// </summary>
public interface AttributeModifier {
	float getModifyValue(Attribute.AttributeId attId);
}
