/*
 * Holds static flags and two independent stacks of member names. The path properties join each
 * stack's current contents with slashes. ClearPath empties both stacks, and ClearHacking resets
 * the counter that WasHacked reports on.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class JsonHelper
{
    internal static int SaveRandom;
    public static bool EncryptPint = true;

    private static Stack<string> MemberNameStackNew = new Stack<string>();
    private static Stack<string> MemberNameStack = new Stack<string>();

    public static void PushMemberName(string s)
    {
        MemberNameStack.Push(s);
    }

    public static void PopMemberName()
    {
        MemberNameStack.Pop();
    }

    public static void PushMemberNameNew(string s)
    {
        MemberNameStackNew.Push(s);
    }

    public static void PopMemberNameNew()
    {
        MemberNameStackNew.Pop();
    }

    public static string MemberPath
    {
        get
        {
            // Stack.ToArray lists the most recently pushed name first, so pushing "a" then "b"
            // gives "b/a".
            return string.Join("/", MemberNameStack.ToArray());
        }

    }
    public static string MemberPathNew
    {
        get
        {
            List<string> x = MemberNameStackNew.ToList();
            // Reversing restores push order, so the same pushes give "a/b" here.
            x.Reverse();
            return string.Join("/", x.ToArray());
        }

    }

    public static void ClearPath()
    {
        MemberNameStack.Clear();
        MemberNameStackNew.Clear();
    }

    internal static bool CheckSave;
    internal static int Hacking;
    internal static bool WasHacked { get { return Hacking != 0; } }
    public static void ClearHacking()
    {
        Hacking = 0;
    }

}
