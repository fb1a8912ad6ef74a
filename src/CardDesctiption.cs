/// <summary>
/// The face of a card: localisation keys of its texts and the names of its sprites.
/// </summary>
public class CardDesctiption
{
    public string title;
    public string ribbon;
    public string subheader;
    public string body;
    public string footer;
    public string flag;
    public string flagMini;
    public string front;
    public string back;
    public string image;
}
