/// <summary>
/// Unit type that adds nothing to UnitBaseClass beyond being its own component type.
/// </summary>
public class Tree : UnitBaseClass
{
}
