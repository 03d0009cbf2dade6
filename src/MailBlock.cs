/*
 * Lays out a mail form from pooled parts. Init takes a send button, a background and two text
 * boxes from the pool, WakeUp places them under this transform at their set positions, and
 * Hibernate disables them so the same instances serve the next WakeUp. WakeUp uses the fields
 * without null checks, so all four prefabs must be set.
 */
using UnityEngine;

public class MailBlock : ContainerComponent
{
    public GameObject ButtonSend;
    public GameObject TextBoxMail;
    public GameObject TextBoxTheme;
    public GameObject TextBoxMessage;
    public GameObject BackgroundMessageBlock;

    public Vector2 buttonSendPosition = new Vector2(233, 0);
    public Vector2 backgroundMessageBlockSize = new Vector2(450, 450);

    public Vector2 textBoxMailPosition = new Vector2(0, 51);
    public Vector2 textBoxThemePosition = new Vector2(0, 51);
    public Vector2 textBoxMessagPosition = new Vector2(0, 51);

    public Vector2 themeTriggerPosition = new Vector2(0, 51);
    public Vector2 mailTriggerPosition = new Vector2(0, 51);
    public Vector2 messageTriggerPosition = new Vector2(0, 51);
    
    Container buttonSend;
    Container textBoxMail;
    Container textBoxTheme;
    Container textBoxMessage;
    Container backgroundMessageBlock;

    public int textBoxMailId;
    public int textBoxThemeId;
    public int textBoxMessageId;


    public override void Init_DontCallMeManually()
    {
        if (ButtonSend != null)
        {
            buttonSend = ObjectPool.Get(ButtonSend);
        }

        if (BackgroundMessageBlock != null)
        {
            // The layer and the string IDs are written on the prefab's own component before the
            // pool copy is taken.
            ImageBlock imageBlock = BackgroundMessageBlock.GetComponent<ImageBlock>();
            imageBlock.ImageLayer = SpriteLayer.l22_MenuBackgrounds;
            backgroundMessageBlock = ObjectPool.Get(BackgroundMessageBlock);
            // The background gets a fixed size here and is later woken without a position.
            backgroundMessageBlock.Image.SetImageSize(backgroundMessageBlockSize);
            imageBlock.ImageLayer = SpriteLayer.l22_MenuBackgrounds;
        }

        if (TextBoxMail != null)
        {
            TextBox textBox = TextBoxMail.transform.GetComponent<TextBox>();
            textBox.StringID = textBoxMailId;
            textBoxMail = ObjectPool.Get(TextBoxMail);
        }

        if (TextBoxTheme != null)
        {
            TextBox textBox = TextBoxTheme.transform.GetComponent<TextBox>();
            textBox.StringID = textBoxThemeId;
            textBoxTheme = ObjectPool.Get(TextBoxTheme);
        }
    }

    public override void WakeUp_DontCallMeManually()
    {
        // The button and text boxes take offsets relative to this transform.
        buttonSend.WakeUp(myTransform, buttonSendPosition);
        backgroundMessageBlock.WakeUp(myTransform);

        backgroundMessageBlock.WakeUp(myTransform);
        textBoxMail.WakeUp(myTransform, textBoxMailPosition);
        textBoxTheme.WakeUp(myTransform, textBoxThemePosition);
    }

    public override void Hibernate_DontCallMeManually()
    {
        // Disabled rather than returned to the pool, so the fields stay valid for the next WakeUp.
        if (buttonSend != null)
            buttonSend.Disable();

        if (backgroundMessageBlock != null)
            backgroundMessageBlock.Disable();

        if (textBoxMail != null)
            textBoxMail.Disable();

        if (textBoxTheme != null)
            textBoxTheme.Disable();
    }
}
