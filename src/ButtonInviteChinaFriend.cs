/*
 * Sends a friend invite through the mail manager with the lowercased language.
 */
using UnityEngine;
public class ButtonInviteChinaFriend : ButtonBase
{
    protected override void Action() { UtilityContainer.Instance.MailManager.InviteChinaFriend( Strings.Language.ToString().ToLower() ); }

}
