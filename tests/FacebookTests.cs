/*
 * Checks FbFeatures.runWork against the hosted Facebook SDK. Work asked for while signed out waits
 * for sign-in and then runs, while work asked for when already signed in runs straight away.
 * SignInStandIn.Give supplies the user id and token for the next sign-in; without it the sign-in
 * is cancelled and the waiting work's callback gets false.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityHost;
using Utility;
using Xunit;

public class FacebookTests
{
    // A share as the big-win share builds it; its callback records that the work ran, or that it failed.
    static FbFeatures.ShareData Share(List<string> ran, string name)
    {
        return new FbFeatures.ShareData { link = new Uri("https://example.com/bigwin"), linkName = name, callback = (ok, result) => ran.Add(ok ? name : name + " failed") };
    }

    [Fact]
    public void WorkSignsInFirstThenRuns()
    {
        Host.Start("");
        SignInStandIn.Give("1001", "token1");
        List<string> ran = new List<string>();
        FbFeatures.getInstance().runWork(Share(ran, "first"));
        // Still signed out right after the call: signing in finishes on a later frame.
        Assert.False(FB.IsLoggedIn);
        Loop.Run(0.2f);
        Assert.True(FB.IsLoggedIn);
        Assert.Equal("1001", AccessToken.CurrentAccessToken.UserId);
        Assert.Equal(new[] { "first" }, ran);

        FbFeatures.getInstance().runWork(Share(ran, "second"));   // signed in: runs straight away
        Loop.Run(0.1f);
        Assert.Equal(new[] { "first", "second" }, ran);
    }

    [Fact]
    public void CancelledSignInFailsTheWaitingWork()
    {
        Host.Start("");
        List<string> ran = new List<string>();
        FbFeatures.getInstance().runWork(Share(ran, "dropped"));
        Loop.Run(0.2f);
        Assert.False(FB.IsLoggedIn);
        Assert.Equal(new[] { "dropped failed" }, ran);                  // its callback hears it, once

        SignInStandIn.Give("1002", "token2");
        FbFeatures.getInstance().runWork(Share(ran, "later"));
        Loop.Run(0.2f);
        // The new work runs after a sign-in that succeeds, and the dropped work is not tried
        // again.
        Assert.Equal(new[] { "dropped failed", "later" }, ran);
    }
}
