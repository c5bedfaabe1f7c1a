// Stands in for the audio toolkit's AudioCategory: a named group of sounds with one volume.
public class AudioCategory
{
    public string Name;

    public float Volume = 1f;
}
