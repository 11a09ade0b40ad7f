/*
 * Enum with three choices: None, Letterbox or Pillarbox.
 */
namespace MyCamera.ViewportAdapters
{
    public enum BoxingMode
    {
        None,
        Letterbox,
        Pillarbox
    }
}
