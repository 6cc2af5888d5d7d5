/*
 * Drives the game end to end with text commands passed to Play.Run (clicks, presses, pointer
 * moves, releases, key presses and waits) and checks scene objects looked up by name. Helpers
 * build the common starting states: Classroom enters the classroom from the menu, TakeNote waits
 * for a pop-out and drags its note into the tray, PressSlot picks up a tray note, and Result seeds
 * the stored tallies before loading the result scene. Every test starts the game with Play.Begin,
 * either directly or through one of these helpers. The assertions then check positions, colours,
 * texture names, counters, stored values and the active scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The scripts share the engine's static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // Seats of the four groups; the first pair and the second pair send to each other.
    static readonly int[][] groups = { new[] { 1, 2, 3, 6, 7, 8 }, new[] { 18, 19, 20, 23, 24, 25 }, new[] { 11, 12, 16, 17, 21, 22 }, new[] { 4, 5, 9, 10, 14, 15 } };

    /// <summary>
    /// Looked up on each access rather than cached, so it finds the current instance after a scene
    /// load.
    /// </summary>
    static NoteManager Notes => GameObject.Find("NoteManager").GetComponent<NoteManager>();

    /// <summary>
    /// The curtain is reached through the camera's SwitchScene component, the same object the
    /// scene-switch tests drive.
    /// </summary>
    static RawImage Curtain => GameObject.Find("Main Camera").GetComponent<SwitchScene>().curtain.GetComponent<RawImage>();

    /// <summary>
    /// XOR with 1 pairs group 0 with 1 and group 2 with 3. For example, seat 7 is in group 0, so
    /// its partners are group 1 (18, 19, 20, 23, 24, 25). A seat in no group, such as 13, gives -1
    /// ^ 1 = -2, and the indexing throws.
    /// </summary>
    static int[] Partners(int seat) => groups[System.Array.FindIndex(groups, g => g.Contains(seat)) ^ 1];

    static Transform Seat(int n) => GameObject.Find("StudentTexture").transform.Find("Student" + n);

    /// <summary>
    /// Scans every child of the seats' parent for an EmoteAnimation. Type 7 is filtered out, so
    /// tests that expect exactly one emote, or none, do not count it.
    /// </summary>
    static List<EmoteAnimation> Emotes() => Enumerable.Range(0, Seat(1).parent.childCount).Select(i => Seat(1).parent.GetChild(i).GetComponent<EmoteAnimation>()).Where(e => e != null && e.type != 7).ToList();

    static void Classroom()
    {
        Play.Begin();
        Play.Run("click Play");
        // The one-second wait covers the fade and the load, which the scene-switch test shows
        // finishing within 0.15 s of the click.
        Play.Run("wait 1");
    }

    static void DragTo(float x, float y)
    {
        Play.Run($"move {x} {y}");
        Play.Run("release");
    }

    /// <summary>
    /// Waits for a pop-out and takes its note into the tray, as a player would.
    /// </summary>
    static NoteManager.Note TakeNote()
    {
        // Polls every half second with no upper bound, so the helper keeps waiting for as long as
        // no pop-out exists.
        while (GameObject.Find("MessagePopOut(Clone)") == null)
        {
            Play.Run("wait 0.5");
        }
        Vector3 popOut = GameObject.Find("MessagePopOut(Clone)").transform.position;
        Play.Run($"press {popOut.x} {popOut.y}");
        // The drop at 1600, 100 lies right of the line but outside the slots, which appends the
        // note. That is why the last stored note is the one just taken, and two calls return notes
        // in tray order.
        DragTo(1600, 100);
        Play.Run("wait 0.5");
        return Notes.storage.Last();
    }

    /// <summary>
    /// Presses the tray note in the given slot.
    /// </summary>
    static void PressSlot(int slot)
    {
        // Slots run down from y 805 in steps of 175. Slot 0 is at 805 and slot 1 is at 805 - 175 =
        // 630.
        Play.Run($"press 1580 {805 - 175 * slot}");
    }

    [Fact]
    public void TitleAnimationPlaysAndHoldsItsLastFrame()
    {
        Play.Begin();
        Play.Run("wait 0.1");
        Assert.Equal("title_animation1_00005", GameObject.Find("Title").GetComponent<RawImage>().texture.name);
        Play.Run("wait 3");
        // Three seconds later the animation has stopped on its last frame and stays there.
        Assert.Equal("title_animation1_00159", GameObject.Find("Title").GetComponent<RawImage>().texture.name);
    }

    [Fact]
    public void ScenesFadeInFromBlackAndSwitchingFadesToBlackBeforeTheLoad()
    {
        Play.Begin();
        Play.Run("wait 0.05");
        // Shortly after the start the curtain is still mostly opaque, and half a second later it
        // is switched off.
        Assert.Equal(0.76, Curtain.color.a, 3);
        Play.Run("wait 0.5");
        Assert.False(Curtain.gameObject.activeInHierarchy);
        Play.Run("click Play");
        // Straight after the click the curtain has only begun to darken and the menu is still
        // active; the load follows within 0.15 s.
        Assert.Equal(0.08, Curtain.color.a, 3);
        Assert.Equal("MainMenu", SceneManager.activeSceneName);
        Play.Run("wait 0.15");
        Assert.Equal("Classroom", SceneManager.activeSceneName);
    }

    [Fact]
    public void CreditsOpensAndBackReturnsToTheMenu()
    {
        Play.Begin();
        Play.Run("click Credits");
        Assert.Equal("Credits", SceneManager.activeSceneName);
        Play.Run("click Back");
        Assert.Equal("MainMenu", SceneManager.activeSceneName);
    }

    [Fact]
    public void OneMusicLivesAcrossSceneLoads()
    {
        Play.Begin();
        GameObject music = GameObject.Find("Music");
        Play.Run("click Credits");
        Play.Run("click Back");
        // Assert.Single returns the only object tagged Music, and Assert.Same checks it is the
        // instance from the first menu, so returning to the menu leaves no second copy.
        Assert.Same(music, Assert.Single(GameObject.FindGameObjectsWithTag("Music")));
    }

    [Fact]
    public void APopOutAppearsByTheSenderEveryFiveSeconds()
    {
        Classroom();
        // Together with the one second spent in Classroom, no pop-out exists at 5.1 s, but one
        // exists by 5.2 s.
        Play.Run("wait 4.1");
        Assert.Null(GameObject.Find("MessagePopOut(Clone)"));
        Play.Run("wait 0.1");
        DragDropNoteHelper popOut = GameObject.Find("MessagePopOut(Clone)").GetComponent<DragDropNoteHelper>();
        Assert.Contains(popOut.tempReceiver, Partners(popOut.tempSender));
        // The pop-out sits 50 right of and 60 above the sender's seat, and its receiver belongs to
        // the partner group.
        Assert.Equal(Seat(popOut.tempSender).position + new Vector3(50, 60), popOut.transform.position);
    }

    [Fact]
    public void EverySeatButThirteenSendsAndEveryGroupMemberReceives()
    {
        // A fixed seed makes the 400 drawn pairs repeatable from run to run.
        Random.InitState(7);
        Classroom();
        // 400 frames of 5 s each add up to 2000 s. The timer is raised so the round cannot end and
        // load Result partway through.
        GameObject.Find("Timer").GetComponent<TimeCountDown>().timer = 5000;
        StudentManager picker = GameObject.Find("StudentManager").GetComponent<StudentManager>();
        HashSet<int> senders = new HashSet<int>(), receivers = new HashSet<int>();
        for (int i = 0; i < 400; i++)
        {
            // Each step advances one 5-second frame, matching the pop-out interval, so each sample
            // can see a new pair.
            Time.RunFrame(5);
            senders.Add(picker.sender);
            receivers.Add(picker.receiver);
        }
        // All 24 seats except 13 must appear both as a sender and as a receiver.
        IEnumerable<int> seats = Enumerable.Range(1, 25).Where(n => n != 13);
        Assert.Equal(seats, senders.OrderBy(n => n));
        Assert.Equal(seats, receivers.OrderBy(n => n));
    }

    [Fact]
    public void PressingAPopOutSpawnsANoteThatGoesIntoTheTray()
    {
        Classroom();
        Play.Run("wait 4.5");
        GameObject popOut = GameObject.Find("MessagePopOut(Clone)");
        Play.Run($"press {popOut.transform.position.x} {popOut.transform.position.y}");
        Play.Run("move 1500 300");
        // Pressing the pop-out and then moving creates a note that follows the pointer. Its text
        // must be one of the message table's keys.
        Assert.True(Notes.dragging);
        Assert.Equal(new Vector3(1500, 300), Notes.draggingNote.transformRef.position);
        Assert.Contains(Notes.draggingNote.transformRef.Find("Text").GetComponent<Text>().text, Notes.table.Keys);
        Play.Run("release");
        Play.Run("wait 0.3");
        // Unity's overloaded == reports a destroyed object as null, while the plain reference that
        // Assert.Null checks is not null.
        Assert.True(popOut == null);
        Assert.Equal(new Vector3(1580, 805), Assert.Single(Notes.storage).transformRef.position);
    }

    [Fact]
    public void ADropOnASlotInsertsThereAndNotesGlideToTheirSlots()
    {
        Classroom();
        NoteManager.Note first = TakeNote(), second = TakeNote();
        PressSlot(1);
        DragTo(1580, 805);
        Play.Run("wait 0.1");
        // The second note, taken from slot 1 and dropped on slot 0, moves to the front, and the
        // first note shifts down.
        Assert.Equal(new[] { second, first }, Notes.storage);
        // At 0.1 s the first note is still on its way to slot 1. By 0.3 s both notes have arrived,
        // so notes glide to their slots rather than jumping.
        Assert.NotEqual(new Vector3(1580, 630), first.transformRef.position);
        Play.Run("wait 0.2");
        Assert.Equal(new Vector3(1580, 805), second.transformRef.position);
        Assert.Equal(new Vector3(1580, 630), first.transformRef.position);
    }

    [Fact]
    public void DeliveringToTheRecipientCountsDeliveredWithTheRowsFirstEmote()
    {
        Classroom();
        NoteManager.Note note = TakeNote();
        PressSlot(0);
        // Holding a note makes its recipient's seat shine. Delivering the note stops the shine.
        Assert.True(Seat(note.to).GetComponent<PictureShining>().shining);
        DragTo(Seat(note.to).position.x, Seat(note.to).position.y);
        Assert.Equal(1, Notes.counter.delivered);
        Assert.False(Seat(note.to).GetComponent<PictureShining>().shining);
        // Each message's table row lists emote types. Delivering plays entry 0, a wrong seat plays
        // entry 1 and the teacher plays entry 2.
        Assert.Equal((int)Notes.table[note.message][0], Assert.Single(Emotes()).type);
        Assert.True(note.transformRef == null);
    }

    [Fact]
    public void ReportingToTheTeacherCountsReportedWithTheRowsThirdEmote()
    {
        Classroom();
        NoteManager.Note note = TakeNote();
        PressSlot(0);
        // 735, 980 is the drop point this test uses as the teacher. The note leaves the tray and
        // counts as reported.
        DragTo(735, 980);
        Assert.Equal(1, Notes.counter.reported);
        Assert.Equal((int)Notes.table[note.message][2], Assert.Single(Emotes()).type);
        Assert.Empty(Notes.storage);
    }

    [Fact]
    public void TheTeacherWalksRestsAtAnEdgeAndTurns()
    {
        Classroom();
        Transform teacher = GameObject.Find("TeacherTexture").transform;
        float x = teacher.localPosition.x;
        Play.Run("wait 0.5");
        // Thirty units in half a second means the teacher walks at 60 units per second, first to
        // the right and later back to the left.
        Assert.Equal(x + 30, teacher.localPosition.x, 0);
        Play.Run("wait 2");
        Assert.InRange(teacher.localPosition.x, -100, -99);
        Play.Run("wait 1.5");
        x = teacher.localPosition.x;
        Play.Run("wait 0.5");
        Assert.Equal(x - 30, teacher.localPosition.x, 0);
        // At 30 frames a second the rest at the left edge lasts an odd 45 frames; the teacher still crosses back.
        for (int i = 0; i < 450; i++)
        {
            // 450 frames of 1/30 s make 15 s of play.
            Time.RunFrame(1f / 30);
        }
        Assert.InRange(teacher.localPosition.x, -200, -100);
    }

    [Fact]
    public void ANoteLeftOfTheLineShowsOnlyItsPaperIcon()
    {
        Classroom();
        Transform note = TakeNote().transformRef;
        PressSlot(0);
        Play.Run("move 1000 400");
        // Alphas are read in the order body, text, paper icon. Left of the line only the icon
        // shows, and right of it only the body and text show.
        Assert.Equal(new[] { 0f, 0f, 255f }, new[] { note.GetComponent<RawImage>().color.a, note.Find("Text").GetComponent<Text>().color.a, note.Find("PaperIcon").GetComponent<RawImage>().color.a });
        Play.Run("move 1500 400");
        Assert.Equal(new[] { 255f, 255f, 0f }, new[] { note.GetComponent<RawImage>().color.a, note.Find("Text").GetComponent<Text>().color.a, note.Find("PaperIcon").GetComponent<RawImage>().color.a });
    }

    [Fact]
    public void AWrongSeatCountsMessedAndTheEmotePlaysAndGoesWhileSeatThirteenLoops()
    {
        Classroom();
        NoteManager.Note note = TakeNote();
        // Picks a seat that cannot be the recipient: 2 when the recipient is 1, otherwise 1.
        int wrong = note.to == 1 ? 2 : 1;
        PressSlot(0);
        DragTo(Seat(wrong).position.x, Seat(wrong).position.y);
        Assert.Equal(1, Notes.counter.messed);
        EmoteAnimation emote = Assert.Single(Emotes());
        Assert.Equal((int)Notes.table[note.message][1], emote.type);
        Play.Run("wait 0.2");
        // After 0.2 s the emote's texture name ends in "_3". Four seconds later the emote has been
        // destroyed.
        Assert.EndsWith("_3", emote.GetComponent<RawImage>().texture.name);
        Play.Run("wait 4");
        Assert.True(emote == null);
        List<string> frames = new List<string>();
        for (int i = 0; i < 60; i++)
        {
            Play.Run("wait 0.05");
            frames.Add(Seat(13).GetComponent<RawImage>().texture.name);
        }
        // Samples seat 13 for 3 s. Frame 1 must appear after frame 16, which shows the animation
        // wraps around instead of stopping.
        Assert.Contains("anim_Player_1", frames.SkipWhile(f => f != "anim_Player_16"));
    }

    [Fact]
    public void AShiningSeatPulsesAndTheOthersStayLightGrey()
    {
        Classroom();
        NoteManager.Note note = TakeNote();
        PressSlot(0);
        RawImage shining = Seat(note.to).GetComponent<RawImage>();
        float before = shining.color.r;
        Play.Run("wait 0.1");
        Assert.NotEqual(before, shining.color.r);
        Assert.InRange(shining.color.r, 0.7f, 1.1f);
        // The recipient's red channel changes within 0.1 s and stays between 0.7 and 1.1. Any
        // other seat stays at 225/255, about 0.882.
        Assert.Equal(225f / 255f, Seat(note.to == 1 ? 2 : 1).GetComponent<RawImage>().color.r);
    }

    [Fact]
    public void TheTimerShowsMinutesAndSecondsAndAtZeroStoresTheTalliesAndOpensResult()
    {
        Classroom();
        // After the one-second wait in Classroom the display reads 01:59.
        Assert.Equal("01:59", GameObject.Find("Timer").GetComponent<Text>().text);
        TakeNote();
        Play.Run("wait 120");
        Assert.Equal("Result", SceneManager.activeSceneName);
        // The one note still in the tray when time runs out is stored as kept, and the other
        // tallies are stored as zero.
        Assert.Equal(new[] { 0, 0, 0, 1 }, new[] { "Data-Delivered", "Data-Messed", "Data-Reported", "Data-Kept" }.Select(PlayerPrefs.GetInt));
    }

    /// <summary>
    /// Stores the tallies as the timer does, opens Result and reads what it shows.
    /// </summary>
    static string Result(params int[] tallies)
    {
        Play.Begin();
        // Clearing first means only the given tallies exist. With an empty array no keys are set,
        // and the scene shows 0 0 0 0.
        PlayerPrefs.DeleteAll();
        string[] keys = { "Data-Delivered", "Data-Messed", "Data-Reported", "Data-Kept" };
        for (int i = 0; i < tallies.Length; i++)
        {
            PlayerPrefs.SetInt(keys[i], tallies[i]);
        }
        SceneManager.LoadScene("Result");
        Play.Run("wait 0.1");
        GameObject emoji = GameObject.Find("emoji");
        IEnumerable<string> texts = new[] { "deliver_num", "mess_num", "teacher_num", "kept_num", "Title_Cupid" }.Select(n => GameObject.Find(n).GetComponent<Text>().text);
        // The result is the four counts, the title and the emoji texture name joined by spaces, or
        // "none" when no emoji object is found.
        return string.Join(" ", texts.Append(emoji == null ? "none" : emoji.GetComponent<RawImage>().texture.name));
    }

    [Fact]
    public void TheResultShowsTheTalliesAndTheTitle()
    {
        // Delivered and messed tie at 6, and Cupid wins because delivered comes first.
        Assert.Equal("6 6 2 0 Cupid cupid_emoji", Result(6, 6, 2, 0));
    }

    /// <summary>
    /// In 1 7 7 0, messed ties with reported and comes earlier, giving Wrecker. In 0 0 5 5,
    /// reported comes before kept, giving Snitch. With every tally under five the title is Sucker
    /// and no emoji shows.
    /// </summary>
    [Theory]
    [InlineData(new[] { 1, 7, 7, 0 }, "1 7 7 0 Wrecker wrecker_emoji")]
    [InlineData(new[] { 0, 0, 5, 5 }, "0 0 5 5 Snitch snitch_emoji")]
    [InlineData(new[] { 0, 0, 0, 9 }, "0 0 0 9 Weirdo weirdo_emoji")]
    [InlineData(new[] { 4, 4, 4, 4 }, "4 4 4 4 Sucker none")]
    [InlineData(new int[0], "0 0 0 0 Sucker none")]
    public void TheResultsTitleTakesTheEarliestOfTiedTalliesAndSuckerUnderFive(int[] tallies, string shown)
    {
        Assert.Equal(shown, Result(tallies));
    }

    [Fact]
    public void EscapePausesAndGoesOnRestartGoesToTheMenuAndQuitQuits()
    {
        Classroom();
        Text timer = GameObject.Find("Timer").GetComponent<Text>();
        Play.Run("key Escape");
        string shown = timer.text;
        Play.Run("wait 2");
        Assert.Equal(0f, Time.timeScale);
        // While paused, timeScale is 0 and the timer text stays frozen for 2 s. A second Escape
        // closes the menu and the timer runs again.
        Assert.Equal(shown, timer.text);
        Assert.NotNull(GameObject.Find("PauseMenu"));
        Play.Run("key Escape");
        Play.Run("wait 2");
        Assert.Null(GameObject.Find("PauseMenu"));
        Assert.NotEqual(shown, timer.text);
        Play.Run("key Escape");
        Play.Run("click Quit");
        // Quit only raises quitRequested, so the game stays up and the same pause menu can still
        // take the Restart click.
        Assert.True(Application.quitRequested);
        Play.Run("click Restart");
        Play.Run("wait 0.2");
        Assert.Equal("MainMenu", SceneManager.activeSceneName);
        // Restart returns to the menu with timeScale back at 1.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SwitchSceneTintsTheCurtainAndMovesTheLight()
    {
        Classroom();
        SwitchScene camera = GameObject.Find("Main Camera").GetComponent<SwitchScene>();
        // The coroutines are started directly on the camera's SwitchScene: the curtain is tinted
        // over 0.1 s and the light is moved to 0.5 over 0.1 s.
        camera.StartCoroutine(camera.DarkCurtain(0.1f, new Color(0.5f, 0, 0, 0.6f)));
        camera.StartCoroutine(camera.LightIntensityChange(0.1f, 0.5f));
        Play.Run("wait 0.5");
        Assert.Equal(new[] { 0.5f, 0, 0, 0.6f }, new[] { Curtain.color.r, Curtain.color.g, Curtain.color.b, Curtain.color.a });
        Assert.InRange(GameObject.Find("Directional Light").GetComponent<Light>().intensity, 0.45f, 0.55f);
        // A light curtain with zero duration still switches the curtain object off.
        camera.StartCoroutine(camera.LightCurtain(0));
        Play.Run("wait 0.5");
        Assert.False(Curtain.gameObject.activeInHierarchy);
    }

    [Fact]
    public void TweensReachTheirTargetsInTheGivenTime()
    {
        Play.Begin();
        // The prefab is loaded from Resources and instantiated outside any tray, so only
        // MovementHandler acts on it.
        MovementHandler note = Object.Instantiate(Resources.Load<Transform>("NotePrefab")).GetComponent<MovementHandler>();
        note.RegisterHandler(new Vector3(300, 200), new Vector3(0, 0, 90), 0.5f);
        note.RegisterScaleHandler(new Vector3(2, 2, 2), 0.5f);
        Play.Run("wait 0.25");
        // Halfway through the 0.5 s tween, x must lie strictly between the start and the 300
        // target. By 0.55 s position, rotation and scale all match their targets exactly.
        Assert.InRange(note.transform.position.x, 100, 200);
        Play.Run("wait 0.3");
        Assert.Equal(new Vector3(300, 200), note.transform.position);
        Assert.Equal(new Vector3(0, 0, 90), note.transform.rotation.eulerAngles);
        Assert.Equal(new Vector3(2, 2, 2), note.transform.localScale);
    }

    [Fact]
    public void ATrayNotePressedLeftOfTheLineStaysAndAReleaseWithNoDragIsIgnored()
    {
        Classroom();
        DragDropNoteHelper note = TakeNote().transformRef.GetComponent<DragDropNoteHelper>();
        // Setting the pointer and calling the handlers directly tests a press at x 1400, left of
        // the line. Because no drag starts, the later release over the teacher neither reports nor
        // removes the note.
        Input.mousePosition = new Vector3(1400, 805);
        note.OnDragStart();
        Assert.False(Notes.dragging);
        Input.mousePosition = new Vector3(735, 980);
        note.OnDragEnd();
        Assert.Single(Notes.storage);
        Assert.Equal(0, Notes.counter.reported);
    }

    [Fact]
    public void AFirstDragDroppedOnASeatFallsBackIntoTheTray()
    {
        Classroom();
        Play.Run("wait 4.5");
        DragDropNoteHelper popOut = GameObject.Find("MessagePopOut(Clone)").GetComponent<DragDropNoteHelper>();
        Play.Run($"press {popOut.transform.position.x} {popOut.transform.position.y}");
        // A drop straight from the pop-out onto its receiver does not deliver. The note falls back
        // into the tray instead.
        DragTo(Seat(popOut.tempReceiver).position.x, Seat(popOut.tempReceiver).position.y);
        Assert.Single(Notes.storage);
        Assert.Equal(0, Notes.counter.delivered);
    }

    [Fact]
    public void ADropRightOfTheLineOutsideTheSlotsAppends()
    {
        Classroom();
        NoteManager.Note first = TakeNote(), second = TakeNote();
        PressSlot(0);
        // The slot 0 note, dropped right of the line outside the slots, goes to the end of the
        // tray.
        DragTo(1600, 100);
        Assert.Equal(new[] { second, first }, Notes.storage);
    }

    [Fact]
    public void SeatThirteenCountsKeptWithNoEmote()
    {
        Classroom();
        TakeNote();
        PressSlot(0);
        // 600, 500 is the drop point this test uses for seat thirteen. The note counts as kept and
        // no emote plays.
        DragTo(600, 500);
        Assert.Equal(1, Notes.counter.kept);
        Assert.Empty(Emotes());
    }
}
