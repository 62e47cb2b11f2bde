using System.Text;

//this class will hold the game json value
public class MoreGamesData
{
    //we'll read this jsonKey from the datadefine jsonfile
    public const string DATADEFINEKEY = "MoreGamesList";
    //this will come in app, not data define
    public const string ISFROMRESKEY = "game_ico_from_res";
    public const string GAMEICOKEY = "game_ico_url";
    public const string GAMENAMEKEY = "game_name";
    public const string GAMEURLKEYANDROID = "game_url_market";
    public const string GAMEURLKEYANDROIDCAMPAIGN = "game_url_market_utm_medium";
    public const string GAMEURLKEYANDROIDSOURCE = "game_url_market_utm_source";
    public const string GAMEURLKEYIOS = "game_url_appstore";

    private string imageUrl;
    private bool isFromResourceFolder;
    private string gameName;
    private string gameMarketUrl;
    //adding new gamemarket url for ios as it has a different URL compared to android's
    private string gameMarketUrlIOS;

    public MoreGamesData()
    {
        imageUrl = string.Empty;
        isFromResourceFolder = true;
        gameName = string.Empty;
        gameMarketUrl = gameMarketUrlIOS = string.Empty;
    }

    public MoreGamesData(string imageUrl, bool isFromResourceFolder, string gameName, string gameMarketUrl, string gameMarketSource, string gameMarketCampaign, string gameMarketUrlIOS)
    {
        this.imageUrl = imageUrl;
        this.isFromResourceFolder = isFromResourceFolder;
        this.gameName = gameName;
        //modify the android url here
        StringBuilder stringBuilder = new StringBuilder(gameMarketUrl);
        stringBuilder.Append("&referrer=");
        stringBuilder.Append("utm_source%3D");
        stringBuilder.Append(gameMarketSource);
        stringBuilder.Append("%26");
        stringBuilder.Append("utm_medium%3D");
        stringBuilder.Append(gameMarketCampaign);
        this.gameMarketUrl = stringBuilder.ToString();
        //end of modification
        this.gameMarketUrlIOS = gameMarketUrlIOS;
    }

    public bool IsFromResource
    {
        get { return isFromResourceFolder; }
    }

    public string ImageURL
    {
        get { return imageUrl; }
    }

    public string GameName
    {
        get { return gameName; }
    }

    public string GameMarketURL
    {
        get { return gameMarketUrl; }
    }

    public string GameMarketURLIOS
    {
        get { return gameMarketUrlIOS; }
    }
}
