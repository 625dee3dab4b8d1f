namespace OBTAVEL_Prototype
{
	// a value's name is the name of the scene that is loaded
	public enum Scenes
	{
		Sample,
		MainMenu,
		Map,
		Scene1,
		Scene2,
		Scene3,
		Scene4,
		Scene5,
		Scene6,
		Scene7,
		Scene8,
		Scene9,
		Scene10,
		Scene11,
		Scene12,
		Scene13,
		Scene14,
		Scene15,
		Scene16,
		CompulsoryPurchase,
		RateMeScene
	}
}
