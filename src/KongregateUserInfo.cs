/*
 * Kongregate user_info reply for one user: success flag, id, friend ids and profile vars.
 */
using System.Collections.Generic;

public class KongregateUserInfo
{
    public bool success;
    public string user_id;
    public List<string> friend_ids;
    public KongregateUserVars user_vars;
}
