/*
 * Runs a scripted demo of DialogBox: after a one-second delay it shows the box and plays four
 * lines, each setting a name, portrait and side. The first line advances on a timer, and the
 * others wait for the player's input through WaitForDialog. At the end it hides the box.
 */
using System.Collections;
using UnityEngine;

public class DialogBoxExample : MonoBehaviour
{
    [Header("Components")]
    [SerializeField]
    private DialogBox _dialogBox = null;

    [Header("Portraits")]
    [SerializeField]
    private Sprite _minionPortrait_default = null;
    [SerializeField]
    private Sprite _minionPortrait_angry = null;
    [SerializeField]
    private Sprite _minionPortrait_shock = null;

    private void Start()
    {
        this.StartCoroutine(this.OnStart());
    }

    private IEnumerator OnStart()
    {
        yield return new WaitForSeconds(1f);

        this._dialogBox.visible = true;

        this._dialogBox.dialogName = "Minion 1";
        // waitForInput is false, so nothing blocks and the fixed 5.5 second delay paces this line
        // instead.
        this._dialogBox
            .SetText("Holy shit bro we can talk using a dialog box. It's like we're characters in a visual novel", false)
            .SetPortraitImage(_minionPortrait_shock);

        yield return new WaitForSeconds(5.5f);

        // Holds until Space is pressed after typing ends; a press during typing only completes the
        // text.
        yield return this._dialogBox
            .SetText("And if the user presses on the space button it even makes us keep talking", true)
            .WaitForDialog();

        this._dialogBox.dialogName = "Minion 2";
        yield return this._dialogBox
            .SetText("You damn right bro. That's pretty cool")
            .SetPortraitImage(_minionPortrait_default)
            .SetPortraitDirection(DialogBox.Direction.right, true)
            .WaitForDialog();

        // An empty name fades the name box out and clears its text after the fade.
        this._dialogBox.dialogName = "";
        // Resets the flip so the next portrait faces its default way on the left.
        this._dialogBox.SetPortraitDirection(DialogBox.Direction.left, false);
        yield return this._dialogBox
            .SetText("We can do stuff like talk without showing our names... Like i'm doing right now.")
            .SetPortraitImage(_minionPortrait_angry)
            .WaitForDialog();

        this._dialogBox.dialogName = "Minion 2";
        this._dialogBox.SetPortraitDirection(DialogBox.Direction.right, true);
        // The rate is read when SetText creates its tween, so it applies from the next line
        // onward.
        this._dialogBox.dialogTyper.charactersPerSecond = 40;
        yield return this._dialogBox
            .SetText("OR TALK REALLY REALLY FAST AND <size=40>CHANGE FONT SIZE ON DEMAND WOOOOOOOW</size>")
            .SetPortraitImage(_minionPortrait_shock)
            .WaitForDialog();

        this._dialogBox.visible = false;
    }
}
