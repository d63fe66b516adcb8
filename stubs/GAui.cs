// Small replacement for the UI animation asset: MoveIn shows the object, MoveOut hides it; no
// animation plays.
using UnityEngine;

public class GAui : MonoBehaviour
{
    public void MoveIn()
    {
        gameObject.SetActive(true);
    }

    public void MoveOut()
    {
        gameObject.SetActive(false);
    }
}
