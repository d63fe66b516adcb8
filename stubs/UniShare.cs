// Small replacement for the share asset: keeps the text that a share would send.
using UnityEngine;

public class UniShare : MonoBehaviour
{
    public string ShareText;
}
