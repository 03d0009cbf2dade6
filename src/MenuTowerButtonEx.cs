/// <summary>
/// Subclass of MenuTowerButton that adds no members.
/// </summary>
public class MenuTowerButtonEx:MenuTowerButton
{	
}
