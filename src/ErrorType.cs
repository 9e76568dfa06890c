/// <summary>
/// The names are sent as they are.
/// </summary>
public enum ErrorType
{
	bad_server_response,
	bad_inapp_response,
	client_error
}
