/*
 * Plays a short timed exchange between two separate DialogTyper bubbles: a coroutine sets the left
 * text, waits four seconds, types into the right bubble while the left text stays, then waits
 * again and replaces the left text.
 */
using System.Collections;
using UnityEngine;

public class BubbleDialogExample : MonoBehaviour
{
    [SerializeField]
    private DialogTyper _leftMinionDialogBox = null;
    [SerializeField]
    private DialogTyper _rightMinionDialogBox = null;

    private void Start()
    {
        this.StartCoroutine(this.OnStart());
    }

    private IEnumerator OnStart()
    {
        this._leftMinionDialogBox.SetText("Holy shit bro we can talk using text bubbles");

        yield return new WaitForSeconds(4f);

        this._rightMinionDialogBox.SetText("And we each can have our own bubble <b>AT THE SAME TIME</b>");

        yield return new WaitForSeconds(4f);

        this._leftMinionDialogBox.SetText("Cool stuff bro. Cool stuff");
    }
}
