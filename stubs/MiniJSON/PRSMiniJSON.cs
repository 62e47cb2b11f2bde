// Stand-in for PRSMiniJSON, the copy of MiniJSON that the PRS client library carries: the same as MiniJSON.Json.
namespace PRSMiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json) => MiniJSON.Json.Deserialize(json);
		public static string Serialize(object obj) => MiniJSON.Json.Serialize(obj);
	}
}
