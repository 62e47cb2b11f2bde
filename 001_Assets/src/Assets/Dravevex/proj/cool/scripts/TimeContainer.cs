/// <summary>
/// Shows a duration in seconds as text through the inherited SetText, and redraws only when Seconds
/// changes. A value of an hour or more, or any value when AlwaysShowHour is set, uses
/// HourFormatString with total hours, so 90000 becomes "25:00:00". Shorter values use FormatString,
/// so 75 becomes "01:15". Each part is zero-padded to two digits.
/// </summary>
public class TimeContainer : TextContainer
{
    public string FormatString = "{0}:{1}";
    public string HourFormatString = "{0}:{1}:{2}";
    public bool AlwaysShowHour;

    private float curVal;
    public float CurValue
    {
        get
        {
            return curVal;
        }
    }
    private float _seconds;

    private void Start()
    {
    }

    public float Seconds
    {
        get
        {
            return _seconds;
        }
        set
        {
            if (value != _seconds)
            {
                _seconds = value;
                System.TimeSpan time = System.TimeSpan.FromSeconds(_seconds);

                if (time.TotalHours >= 1 || AlwaysShowHour)
                {
                    SetText(string.Format(HourFormatString, ((int)time.TotalHours).ToString("D2"), time.Minutes.ToString("D2"), time.Seconds.ToString("D2")));
                }
                else
                {
                    SetText(string.Format(FormatString, time.Minutes.ToString("D2"), time.Seconds.ToString("D2")));
                }
            }
        }
    }
}
