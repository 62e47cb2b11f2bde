/// <summary>
/// Callback that receives the FriendInviteReward it is raised for.
/// </summary>
public delegate void InviteRewardCompleteCallback(FriendInviteReward sender);
