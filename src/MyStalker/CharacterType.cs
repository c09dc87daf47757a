namespace MyStalker
{
	/// <summary>
	/// CharacterData.Type values.
	/// </summary>
	public static class CharacterType
	{
		public const int MainCharacter = 0;
		public const int Enemy = 1;
	}

	/// <summary>
	/// UIController.OpenScreen ids: the collection book, and the profile page by character type.
	/// </summary>
	public static class ScreenOffset
	{
		public const int Collection = 0;
		public static readonly int[] ProfileScreen = { 2, 3 };
	}
}
