public class ButtonLoadGameCancel : ButtonBase {
	protected override void Action() {
		parentMenu.Hide();
		myGUI.FadeBackground(0f, 1.5f);
		myGUI.ShowMenu("MenuPlanets");
	}
}
