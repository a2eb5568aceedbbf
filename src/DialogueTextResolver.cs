/*
 * Defines empty Start and Update methods, so it takes no action.
 */
using UnityEngine;

public class DialogueTextResolver : MonoBehaviour
{
    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
}
