/// <summary>Kind of a block of the process editor (saved as a number).</summary>
public enum ComponentType
{
    Button,
    Model,
    Audio,
    Video,
    ImgText,
    Link,
    Texture,
    Light,
    Particle,
    Control,
    objText
}
