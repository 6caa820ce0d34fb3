/// <summary>
/// Training listener of a build menu tab; MenuButtonItemRenderer gives it the key
/// "point_menu_button_&lt;category&gt;".
/// </summary>
public class MenuButtonTrainingListener : ButtonTrainingListener
{
}
