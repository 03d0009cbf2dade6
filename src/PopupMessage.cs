/*
 * Popup with a title box and a message box, found once in Init as child transforms named Title and
 * Message. One setMessage overload fills both boxes with literal text and sets their string IDs to
 * -1. The other sets string IDs and clears the text. Each does nothing unless both boxes were
 * found.
 */
using UnityEngine;

public class PopupMessage : ContainerComponent
{
    private TextBox titleTextBox;
    private TextBox messageTextBox;

    public override void Init_DontCallMeManually()
    {
        titleTextBox = myTransform.Find("Title").GetComponent<TextBox>();
        messageTextBox = myTransform.Find("Message").GetComponent<TextBox>();
    }

    public override void WakeUp_DontCallMeManually()
    {
    }

    public override void Hibernate_DontCallMeManually()
    {
    }

    public void setMessage(string title, string message)
    {
        if (titleTextBox != null && messageTextBox != null)
        {
            titleTextBox.StringID = -1;
            titleTextBox.Text = title;
            titleTextBox.UpdateText();

            messageTextBox.StringID = -1;
            messageTextBox.Text = message;
            messageTextBox.UpdateText();
        }
    }

    public void setMessage(int titleID, int messageID)
    {
        if (titleTextBox != null && messageTextBox != null)
        {
            titleTextBox.StringID = titleID;
            titleTextBox.Text = string.Empty;
            titleTextBox.UpdateText();

            messageTextBox.StringID = messageID;
            messageTextBox.Text = string.Empty;
            messageTextBox.UpdateText();
        }
    }
}
