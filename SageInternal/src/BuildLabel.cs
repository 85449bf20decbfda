/*
 * At Start, sets the required UILabel's text to "Beta" followed by BuildStamp's revision value.
 */
using UnityEngine;

[RequireComponent( typeof( UILabel ) )]
public class BuildLabel : MonoBehaviour
{
    private void Start()
    {
        UILabel label = GetComponent<UILabel>();

        label.text = string.Format( "Beta {0}", BuildStamp.Instance.SvnRevision );
    }
}
