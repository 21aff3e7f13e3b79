/// <summary>
/// The two capture sizes a camera request can ask for: thumbnail or full-size photo.
/// </summary>
public enum AN_CameraCaptureType
{
  Thumbnail,
  FullSizePhoto
}
