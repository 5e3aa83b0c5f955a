/// <summary>
/// Holds a string label and an integer counter that increment raises by one or by a given amount.
/// </summary>
public class Achievement
{
    public int nData;
    public string sData = string.Empty;
    
    public Achievement(string sData)
    {
        this.sData = sData;
    }

    public void increment()
    {
        nData++;
    }

    public void increment(int amt)
    {
        nData += amt;
    }
}
