/// <summary>
/// Login request data built fluently: each setter assigns one field and returns the same instance,
/// so calls chain, e.g. new LoginModel().SetPlatform(p).SetClientVersion(v).
/// </summary>
public class LoginModel {
	public string platform;
	public string fbAccessToken;
	public string dramenoAccessToken;
	public string clientVersion;

	public LoginModel()
	{

	}

	public LoginModel SetPlatform( string platform )
	{
		this.platform = platform;
		return this;
	}

	public LoginModel SetFbAccessToken( string fbAccessToken ) 
	{
		this.fbAccessToken = fbAccessToken;
		return this;
	}

	public LoginModel SetDramenoAccessToken( string dramenoAccessToken ) 
	{
		this.dramenoAccessToken = dramenoAccessToken;
		return this;
	}

	public LoginModel SetClientVersion( string clientVersion ) {
		this.clientVersion = clientVersion;
		return this;
	}


	
}
