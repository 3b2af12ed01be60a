/// <summary>
/// Plain data holder pairing a card type with an integer value. CardCost is not set by the
/// constructor, so it starts at 0.
/// </summary>
public class Card
{
    public enum CardTypes
    {
        Rear,
        Mana,
        Energy,
        Life,
        Hummer,
        Alarm,
        Roadblock,
        Gems
    };

    #region Properties..
    public CardTypes CurrentCardType { get; set; }

    public int CardValue { get; set; }

    public int CardCost;
    #endregion

    public Card(CardTypes _type, int _value)
    {
        CurrentCardType = _type;
        CardValue = _value;
    }
}
