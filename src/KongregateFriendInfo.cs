/*
 * Kongregate user_info reply for several ids: a success flag and the user records.
 */
using System.Collections.Generic;

public class KongregateFriendInfo
{
    public bool success;
    public List<KongregateUserInfo> users;
}
