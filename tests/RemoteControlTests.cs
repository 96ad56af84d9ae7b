/*
 * Tests run the player with the argument "rc". A UDP socket on loopback port 1234 catches the
 * packets the player sends once the Joysticks screen opens. Each packet is "$RC," followed by a
 * four-digit counter from 0001, four stick values, four toggle values and a closing "$". Settings
 * are confirmed by opening Joysticks and persist in PlayerPrefs.json in the test's own folder.
 * Other tests send datagrams to the player's listener on port 5678 and read the log panel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The remote control, run in a network namespace with only loopback, the IP set to 127.0.0.1.
/// </summary>
public sealed class RemoteControlTests : IDisposable {
    private const string kSettings = "GameHudView/Settings/";
    private const string kJoysticks = "GameHudView/Joysticks/";
    private const string kToJoysticks = "type " + kSettings + "IP 127.0.0.1\ntap " + kSettings + "Joysticks\n";
    /// <summary>
    /// In a neutral packet the four sticks are at 1500 and the four toggles at 1000.
    /// </summary>
    private const string kNeutral = ",1500,1500,1500,1500,1000,1000,1000,1000,$";

    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;
    /// <summary>
    /// Port 1234 is the default Port setting, so every test that keeps the default sends here.
    /// Dispose closes the socket after each test so the next test can bind the port again.
    /// </summary>
    private readonly UdpClient _receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, 1234));

    public void Dispose() => _receiver.Dispose();

    /// <summary>
    /// This reads only datagrams already queued and never blocks. It is called after the player has
    /// exited, so it collects the whole run.
    /// </summary>
    private List<string> Packets() {
        var packets = new List<string>();
        IPEndPoint from = null;
        while (_receiver.Available > 0) {
            packets.Add(Encoding.ASCII.GetString(_receiver.Receive(ref from)));
        }
        return packets;
    }

    [Fact]
    public void StartShowsDefaultSettingsAndConfirmedOnesAtTheNextLaunch() {
        // The first run confirms Port 1240 and Delay 50, so its packets miss the receiver. In the
        // second run, IP "abc" and Delay "x" each keep the settings screen and save nothing. So
        // the third launch shows the values from the first run.
        var first = Play.Run(_folder, "show\ntype " + kSettings + "Port 1240\ntype " + kSettings + "Delay 50\n" + kToJoysticks, "rc");
        var invalid = Play.Screens(Play.Run(_folder, "type " + kSettings + "IP abc\ntap " + kSettings + "Joysticks\nshow\n"
            + "type " + kSettings + "IP 127.0.0.1\ntype " + kSettings + "Delay x\ntap " + kSettings + "Joysticks\nshow\n", "rc"));
        var next = Play.Run(_folder, "show\n", "rc");

        Assert.All(invalid, x => Assert.DoesNotContain(kJoysticks, x));
        Assert.Contains(kSettings + "IP: [input: 192.168.4.1]\n" + kSettings + "Port: [input: 1234]\n" + kSettings + "Delay: [input: 100]", first);
        Assert.Contains(kSettings + "IP: [input: 127.0.0.1]\n" + kSettings + "Port: [input: 1240]\n" + kSettings + "Delay: [input: 50]", next);
    }

    [Fact]
    public void JoysticksSendsCountedPacketsEveryDelayAndShowsTheLogPanel() {
        // With the default delay of 100 ms, waiting 350 ms yields 3 to 5 packets, which leaves
        // slack for timing.
        var shown = Play.Run(_folder, kToJoysticks + "wait 350\nshow\n", "rc");
        var packets = Packets();

        Assert.Contains("GameHudView/LogPanel/Status: \"Status string (data from port 5678)", shown);
        Assert.Contains(kJoysticks + "LeftStick/X: \"1500\"", shown);
        Assert.InRange(packets.Count, 3, 5);
        Assert.Equal(new[] { "$RC,0001" + kNeutral, "$RC,0002" + kNeutral, "$RC,0003" + kNeutral }, packets.Take(3));
    }

    [Fact]
    public void SticksAndTogglesAreSentAndAutoCentreBringsTheStickBack() {
        // Toggle1 and Toggle4 set the first and last toggle fields to 2000. The drag gives
        // LeftStick X 1735 and Y 1000.
        var moves = "tap " + kJoysticks + "Toggle1\ntap " + kJoysticks + "Toggle4\ndrag " + kJoysticks + "LeftStick 40 -300\nwait 150\nshow\n"
            + "release " + kJoysticks + "LeftStick\nshow\n";
        var centred = Play.Screens(Play.Run(_folder, kToJoysticks + moves, "rc"));
        var packets = Packets();
        // Packets were drained before this run, so they hold only the first run's packets. Tapping
        // AutoCenter first turns recentring off, so here the stick keeps its values after release.
        var held = Play.Screens(Play.Run(_folder, "tap " + kSettings + "AutoCenter\n" + kToJoysticks + moves, "rc"));

        Assert.Contains(kJoysticks + "LeftStick/X: \"1735\"\n" + kJoysticks + "LeftStick/Y: \"1000\"", centred[0]);
        Assert.Contains(packets, x => Regex.IsMatch(x, @"^\$RC,\d{4},1735,1000,1500,1500,2000,1000,1000,2000,\$$"));
        Assert.Contains(kJoysticks + "LeftStick/X: \"1500\"\n" + kJoysticks + "LeftStick/Y: \"1500\"", centred[1]);
        Assert.Contains(kJoysticks + "LeftStick/X: \"1735\"\n" + kJoysticks + "LeftStick/Y: \"1000\"", held[1]);
    }

    [Fact]
    public void BackStopsTheLoopSendsTheNeutralPacketOnceAndShowsTheSettings() {
        // The next-to-last packet still carries Toggle1 at 2000. Back then sends one neutral
        // packet and stops, so no packet follows it during the 300 ms wait.
        var shown = Play.Run(_folder, kToJoysticks + "tap " + kJoysticks + "Toggle1\nwait 250\ntap " + kJoysticks + "Back\nwait 300\nshow\n", "rc");
        var packets = Packets();

        Assert.EndsWith(",1500,1500,1500,1500,2000,1000,1000,1000,$", packets[^2]);
        Assert.Matches(@"^\$RC,\d{4}" + Regex.Escape(kNeutral) + "$", packets[^1]);
        Assert.Contains(kSettings + "IP: [input: 127.0.0.1]", shown);
        Assert.DoesNotContain("LogPanel", shown);
        Assert.DoesNotContain(kJoysticks, shown);
    }

    [Fact]
    public void ListenerShowsDataInTheStatusLineAndAddsItToTheLog() {
        using var player = Play.Start(_folder, "rc");
        player.StandardInput.WriteLine(kToJoysticks + "show");
        // This loop reads lines until the Joysticks screen is up, so the listener exists before
        // data is sent.
        while (!player.StandardOutput.ReadLine().Contains("LogPanel/Status")) {
        }
        using var sender = new UdpClient();
        // The expected log shows how the text is shown: \x03 as a dot, and NUL and the literal
        // backslash-n each as a line break indented by four spaces. The log appends the next
        // datagram "!" straight after, while the status line shows only the latest datagram.
        sender.Send(Encoding.ASCII.GetBytes("hi\x03there\0next\\nline"), new IPEndPoint(IPAddress.Loopback, 5678));
        sender.Send(Encoding.ASCII.GetBytes("!"), new IPEndPoint(IPAddress.Loopback, 5678));
        player.StandardInput.WriteLine("wait 300\ntap GameHudView/LogPanel/Expand\nshow");
        player.StandardInput.Close();
        var shown = player.StandardOutput.ReadToEnd();

        Assert.Contains("Logs: \"hi.there\n    next\n    line!\"", shown);
        Assert.Contains("Status: \"Status string (data from port 5678)\n     !\"", shown);
    }

    [Fact]
    public void LogPanelExpandShowsTheFullLogAndCloseHidesIt() {
        // FullLogs is absent until Expand and gone again after Close.
        var screens = Play.Screens(Play.Run(_folder, kToJoysticks + "show\ntap GameHudView/LogPanel/Expand\nshow\n"
            + "tap GameHudView/LogPanel/FullLogs/Close\nshow\n", "rc"));

        Assert.DoesNotContain("FullLogs", screens[0]);
        Assert.Contains("GameHudView/LogPanel/FullLogs/Scroll/Content/Logs", screens[1]);
        Assert.DoesNotContain("FullLogs", screens[2]);
    }

    [Fact]
    public void AboutLinksOpenTheirUrlsAndBackReturnsToTheSettings() {
        const string kText = "tap GameHudView/About/AboutPanel/Text ";
        // Three taps open exactly two URLs, so one of the three indexes hits no link.
        var output = Play.Run(_folder, "tap " + kSettings + "About\nshow\n" + kText + "40\n" + kText + "3\n" + kText + "60\n"
            + "tap GameHudView/About/AboutPanel/Back\nshow\n", "rc");
        var screens = Play.Screens(output);

        Assert.Contains("AboutPanel/Text: \"Remote control", screens[0]);
        Assert.Equal(new[] { "OpenURL https://standwithukraine.live/", "OpenURL https://bank.gov.ua/en/about/support-the-armed-forces/" },
            output.Split('\n').Where(x => x.StartsWith("OpenURL")));
        Assert.Contains(kSettings + "IP", screens[1]);
    }

    [Fact]
    public void MobileDataWarningShowsOnlyOnCarrierData() {
        // Only the "--carrier-data" argument makes the warning appear, while the default local
        // network doesn't.
        var carrier = Play.Run(_folder, kToJoysticks + "wait 150\nshow\n", "rc", "--carrier-data");
        var local = Play.Run(_folder, kToJoysticks + "wait 150\nshow\n", "rc");

        Assert.Contains("GameHudView/MobileDataWarning", carrier);
        Assert.DoesNotContain("MobileDataWarning", local);
    }
}
