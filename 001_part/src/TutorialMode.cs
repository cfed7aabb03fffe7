/// <summary>Which screen's tutorial TutorialManager runs.</summary>
public enum TutorialMode
{
	Menu,
	Shop
}
