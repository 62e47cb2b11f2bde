// A single numeric player value (chips, experience, level) kept on the device and in the cloud.
public interface IDataStore
{
	void ForceLoad();
	void ForceSave();
	long GetValue();
	void AddValue(long amount);
	void SubtractValue(long amount);
	void SetValue(long amount);
	void ExitApp();
	/// <summary>
	/// In ValueDataStore, this is true once the server's value has arrived or while nobody is
	/// signed in.
	/// </summary>
	bool UpdatedFromServer();
}
