using System;
using System.Collections.Generic;
using UnityEngine;

// The game's backend: balance, analytics, ads and the bonus scene.
public interface IBackendInterface
{
    void AddBalance(int amount, Transform ChipPosition = null);
    void SubtractBalance(int amount);
    int GetCurrentBalance();
    void LogEvent(string EventCategory, string EventID, Dictionary<string, string> payload = null);
    void ShowVideoAd(Action<bool> AdFinishedCallback, int zone = 0);
    void LoadBonusScene();
    void UnloadBonusScene();
}
