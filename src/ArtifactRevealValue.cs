/// <summary>
/// Pairs a currency type name with an integer amount, both set by the constructor.
/// </summary>
public class ArtifactRevealValue
{
    public string CurrencyType;
    public int Value;

    public ArtifactRevealValue(string strType, int iValue)
    {
        //use passed values
        CurrencyType = strType;
        Value = iValue;
    }
}
