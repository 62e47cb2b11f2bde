using System.Collections.Generic;

// Keeps the names of the owned charms in the player's save data blob, so ownership survives restarts
// and follows the account to the server. Charms are never taken away, so saving adds to what was saved.
public class CharmOwnershipSync
{
    private const string OwnedCharmsKey = "ownedCharms";

    // The save data is ready once it came from the server (or, when not signed in, from the device).
    public bool Initialized
    {
        get { return PersistentDataManager.BlobUpdatedFromServer(SaveDataKeys.BlobID); }
    }

    public void InitCharmManagerWithSavedCharmData()
    {
        foreach (string charm in GetSavedCharms())
        {
            if (CharmManager.CharmList.ContainsKey(charm) && !CharmManager.CharmList[charm].Owned)
            {
                CharmManager.AddCharmToInventory(charm);
            }
        }
    }

    public void SaveCharmData()
    {
        if (CharmManager.CharmList == null)
        {
            return;
        }

        List<string> owned = GetSavedCharms();
        foreach (Charm charm in CharmManager.CharmList.Values)
        {
            if (charm.Owned && !owned.Contains(charm.Name))
            {
                owned.Add(charm.Name);
            }
        }

        PersistentDataManager.AddBlobData(SaveDataKeys.BlobID, OwnedCharmsKey, owned.ConvertAll<object>(name => name));
        PersistentDataManager.RequestBlobSave(SaveDataKeys.BlobID);
    }

    private List<string> GetSavedCharms()
    {
        List<string> charms = new List<string>();
        List<object> saved = PersistentDataManager.GetBlobData(SaveDataKeys.BlobID, OwnedCharmsKey) as List<object>;
        if (saved != null)
        {
            foreach (object charm in saved)
            {
                if (charm is string)
                {
                    charms.Add((string)charm);
                }
            }
        }
        return charms;
    }
}
