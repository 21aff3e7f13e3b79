/*
 * Opens fixed web pages for the credited music track, its author and its licence, one per button
 * handler.
 */
using UnityEngine;

public class Titles : MonoBehaviour
{
    public void TrackClick()
    {
        Application.OpenURL("http://freemusicarchive.org/music/RoccoW/~/xyce_-_Quelle_Surprise_VRC6_Remix");
    }

    public void AuthorClick()
    {
        Application.OpenURL("http://freemusicarchive.org/music/RoccoW/");
    }

    public void LicenseClick()
    {
        Application.OpenURL("http://creativecommons.org/licenses/by-sa/4.0/");
    }
}
