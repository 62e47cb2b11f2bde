/*
 * A table game entry, parsed exactly like GameDataObject with nothing added.
 */
using System.Collections.Generic;

public class TableGameDataObject : GameDataObject
{
	public TableGameDataObject(Dictionary<string, object> data) : base(data)
	{
	}
}
