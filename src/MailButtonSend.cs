/*
 * Button whose Action override has an empty body.
 */
using UnityEngine;


public class MailButtonSend : ButtonBase
{
    string fileName; 

    protected override void Action()
    {
    }
}
