public class ButtonLoadGameOk : ButtonBase {
	protected override void Action() {
        string mapName = Persist.GetValue<string>(SavedParam.MapName.ToString());
		// An empty or missing map name marks a new game: the dialog just closes instead of loading
		// a level.
		GamePlay.IsNewGame = string.IsNullOrEmpty(mapName);
        
		if (!GamePlay.IsNewGame) {
            Main.LoadLevel(mapName);

		} else {
			parentMenu.Hide();
		}
	}
}
