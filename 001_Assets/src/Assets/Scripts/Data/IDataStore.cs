// A single numeric player value (chips, experience, level) kept on the device and in the cloud.
public interface IDataStore
{
	void ForceLoad();
	void ForceSave();
	long GetValue();
	void AddValue(uint amount);
	void SubtractValue(uint amount);
	void SetValue(long amount);
	void ExitApp();
	bool UpdatedFromServer();
}
