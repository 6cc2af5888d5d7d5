/*
 * Keeps the classroom notes. Start reads the "sentences" text resource into a table from each
 * sentence to three reaction codes, and SpawnNote builds a note carrying a random sentence. The
 * AddNoteToList and RemoveFromList overloads maintain the ordered storage list: they renumber each
 * note's DragDropNoteHelper index to its list position and send every note toward its slot. Each
 * frame Update walks the teacher texture back and forth, purges empty entries and repeated UIDs,
 * and sets each note's look by which side of the screen it is on. While dragging is true,
 * draggingNote must also be set, since Update moves it to the mouse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public  class NoteManager : MonoBehaviour
{
    /// <summary>
    /// Ordered notes on screen; a note's position here is the value written into its
    /// DragDropNoteHelper.index and picks its vertical slot in NotePositionUpdate.
    /// </summary>
    internal List<Note> storage;
    internal Note draggingNote;
    public bool dragging;
    /// <summary>
    /// Next UID to hand out; Start sets it to 1 and each Note.Initialize takes the current value
    /// and increments it, so the first note gets UID 1.
    /// </summary>
    internal int totalUID;
    internal ScoreCounter counter;
    int teacherDirection;
    /// <summary>
    /// Maps a sentence line to an ArrayList of three boxed ints from EmoteType, one per following
    /// line of its four-line block; SpawnNote draws only from the keys.
    /// </summary>
    internal Dictionary<string, ArrayList> table = new Dictionary<string, ArrayList>();

    /// <summary>
    /// True from the moment a teacher turn starts until TurnTeacher finishes; it keeps a second
    /// coroutine from starting and holds the teacher still meanwhile.
    /// </summary>
    bool switching;
    internal class Note
    {
        internal int from;
        internal int to;
        internal string message;
        internal Transform transformRef;
        internal int UID;
        internal bool firstDrag;
        internal void Initialize(int from, int to, string message, Transform transformRef)
        {
            this.from = from;
            this.to = to;
            this.message = message;
            this.transformRef = transformRef;
            // Looks up the scene object named "NoteManager" for the counter, so one must exist
            // with this component; the post-increment gives this note the old value.
            this.UID = GameObject.Find("NoteManager").GetComponent<NoteManager>().totalUID++;
            firstDrag = true;
        }
    }
    internal class ScoreCounter
    {
        internal int delivered;
        internal int messed;
        internal int reported;
        internal int kept;
    }
    void Start()
    {
        teacherDirection = 1;
        storage = new List<Note>();
        counter = new ScoreCounter();
        totalUID = 1;
        string allText = Resources.Load<TextAsset>("sentences").text;
        string[] lines = allText.Split('\n');
        // Reads blocks of four lines, and i < Length-3 keeps i+3 in range: with 9 lines, blocks
        // start at 0 and 4 and the ninth line is ignored. A sentence repeated as a key makes
        // Dictionary.Add throw.
        for(int i=0; i<lines.Length-3; i+=4)
       {
            if (lines[i] != null && lines[i + 1] != null && lines[i + 2] != null && lines[i + 3] != null)
                table.Add(lines[i], new ArrayList() { EmoteType(lines[i + 1]), EmoteType(lines[i + 2]), EmoteType(lines[i + 3]) });
       }
        GameObject.Find("StudentTexture").transform.Find("Student13").GetComponent<EmoteAnimation>().type = 7;
        GameObject.Find("StudentTexture").transform.Find("Student13").GetComponent<EmoteAnimation>().start = true;
    }
    /// <summary>
    /// Checks keywords in a fixed order and returns the first one the line contains, so "Laugh,
    /// Anger" gives 1; Contains also tolerates extra characters such as a trailing carriage return.
    /// Any other text gives 99.
    /// </summary>
    private int EmoteType(string reaction)
    {
        if (reaction.Contains("Laugh")) return 1;
        if (reaction.Contains("Agreement")) return 2;
        if (reaction.Contains("Excitement")) return 3;
        if (reaction.Contains("Confusion")) return 4;
        if (reaction.Contains("Love")) return 5;
        if (reaction.Contains("Anger")) return 6;
        return 99;

    }
    internal Note SpawnNote(int from, int to)
    {

        // Copies the keys so one can be drawn by index; Random.Range on ints excludes the upper
        // bound, so each sentence is equally likely, and an empty table makes the indexing throw.
        List<string> availableSentences = new List<string>(table.Keys);
        string sentenceSelected = availableSentences[Random.Range(0, availableSentences.Count)];
        Note note = new Note();
        Transform noteTransform = Instantiate(Resources.Load<Transform>("NotePrefab"));
        noteTransform.Find("Text").GetComponent<Text>().text = sentenceSelected;
        noteTransform.SetParent(gameObject.transform);
        // The note is not put into storage here; callers add it with AddNoteToList to give it a
        // slot.
        note.Initialize(from, to, sentenceSelected, noteTransform);
        return note;
    }
    /// <summary>
    /// Sets the PictureShining flag on the child named "Student" plus i under StudentTexture, which
    /// starts its pulsing; CancelShine clears it back to the plain tint.
    /// </summary>
    internal void RegisterShine(int i)
    {
        GameObject.Find("StudentTexture").transform.Find("Student" + i).GetComponent<PictureShining>().shining = true;
    }
    internal void CancelShine(int i)
    {
        GameObject.Find("StudentTexture").transform.Find("Student" + i).GetComponent<PictureShining>().shining = false;
    }
    internal void AddNoteToList(Note toBeAdded, int index)
    {
        // An index past the end falls back to appending; a negative index is not caught and makes
        // Insert throw.
        if(index > storage.Count-1)
        {
            AddNoteToList(toBeAdded);
            return;
        }
        storage.Insert(index, toBeAdded);
        // Renumbers every helper after the insert: with three notes, inserting at 1 moves the old
        // notes at 1 and 2 to 2 and 3.
        for (int i = 0; i < storage.Count; i++)
        {
            if (storage[i] != null && storage[i].transformRef != null)
            {
                storage[i].transformRef.GetComponent<DragDropNoteHelper>().index = i;
            }
        }
        NotePositionUpdate();
    }
    internal void AddNoteToList(Note toBeAdded)
    {
        storage.Add(toBeAdded);
        for (int i = 0; i < storage.Count; i++)
        {
            if (storage[i] != null && storage[i].transformRef != null)
            {
                storage[i].transformRef.GetComponent<DragDropNoteHelper>().index = i;
            }
        }
        NotePositionUpdate();
    }
    /// <summary>
    /// Matches on UID rather than reference; only the last match is removed.
    /// </summary>
    internal void RemoveFromList(Note toBeDeleted)
    {
        // Scanning from the end and stopping at the first hit means that with UIDs [4, 7, 4] only
        // index 2 is removed.
        for(int i=storage.Count-1; i>=0; i--)
        {
            if(storage[i].UID == toBeDeleted.UID)
            {
                storage.RemoveAt(i);
                // The empty slots Update passes in have no transform left to mark.
                if (toBeDeleted.transformRef != null)
                    toBeDeleted.transformRef.GetComponent<DragDropNoteHelper>().index = -1;
                break;
            }
        }
        // Notes after the removed one shift down, so their helper indexes are rewritten to match.
        for (int i = 0; i < storage.Count; i++)
        {
            if (storage[i] != null && storage[i].transformRef != null)
            {
                storage[i].transformRef.GetComponent<DragDropNoteHelper>().index = i;
            }
        }
        NotePositionUpdate();
    }
    void NotePositionUpdate()
    {
        for (int i = 0; i < storage.Count; i++)
        {
            // Each note is sent toward x 480 and y 265 minus 175 per slot, relative to its
            // parent's position, keeping its rotation; slot 2 gets y -85. Every entry here must be
            // non-null with a transform, unlike the loops that skip them.
            Transform noteTransform = storage[i].transformRef;
            noteTransform.GetComponent<MovementHandler>().RegisterHandler(new Vector3(480f, 265f - 175 * i) + noteTransform.parent.position, noteTransform.rotation.eulerAngles, 0.2f);
        }
    }
    IEnumerator TurnTeacher()
    {
        // WaitForSeconds uses scaled time, so while Time.timeScale is 0 the turn waits too.
        yield return new WaitForSeconds(1.5f);
        // teacherDirection is +1 or -1 and sets which way the teacher moves each frame.
        teacherDirection *= -1;
        switching = false;
    }
    // Update is called once per frame
    void Update()
    {
        // change teacher turn direction
        if(GameObject.Find("TeacherTexture").transform.localPosition.x > -100 || 
            GameObject.Find("TeacherTexture").transform.localPosition.x < -350)
        {

            // The check reads x before this frame's move. The teacher therefore steps one unit
            // past an edge, for example from -100 to -99, is clamped back to -100 below, and only
            // then rests for the turn.
            if (!switching)
            {
                StartCoroutine(TurnTeacher());
                switching = true;
            }

        }
        float velocityFactor = 1f;
        // Clamps x to the range -350 to -100, otherwise moves 1 unit per frame in the current
        // direction; while a turn is pending the teacher rests at the edge.
        GameObject.Find("TeacherTexture").transform.localPosition = new Vector3(
           GameObject.Find("TeacherTexture").transform.localPosition.x > -100f ? -100f :
                        GameObject.Find("TeacherTexture").transform.localPosition.x < -350f ? -350f :
                        GameObject.Find("TeacherTexture").transform.localPosition.x + (switching ? 0 : teacherDirection * velocityFactor),
                        GameObject.Find("TeacherTexture").transform.localPosition.y,
                        GameObject.Find("TeacherTexture").transform.localPosition.z);
        // remove and mark the empty slot
        bool again = true;
        // One pass finds whether any slot is empty and the next removes only the first such slot;
        // the loop then repeats, because RemoveFromList reshapes and renumbers the list mid-scan.
        while (again)
        {
            again = false;
            for (int i=0; i<storage.Count; i++)
            {
                if(storage[i] == null || storage[i].transformRef == null)
                {
                    again = true;
                }
            }
            for (int i = 0; i < storage.Count; i++)
            {
                if(storage[i] == null || storage[i].transformRef == null)
                {
                    RemoveFromList(storage[i]);
                    break;
                }
            }
        }

        // remove duplicate objects
        again = true;
        // RemoveFromList drops the last note with a matching UID, which lies at or after j, so the
        // first copy at i is kept. For example, [4, 7, 4, 4] becomes [4, 7, 4], and a further pass
        // leaves [4, 7].
        while (again)
        {
            again = false;
            for (int i = 0; i < storage.Count; i++)
            {
                int beingChecked = storage[i].UID;
                for (int j=i+1; j<storage.Count; j++)
                {
                    if (storage[j].UID == beingChecked)
                    {
                        RemoveFromList(storage[j]);
                        again = true;
                        break;
                    }
                }
            }
        }


        // transparency of texts
        if (dragging)
        {
            // The held note follows the mouse position each frame, and the same 75 percent of
            // screen width rule as for resting notes decides its look.
            draggingNote.transformRef.position = Input.mousePosition;
            // Left of the line, the note's background and text go transparent and its paper icon
            // shows; from the line rightward it is the reverse.
            if (Input.mousePosition.x <= 0.75f * Screen.width)
            {
                draggingNote.transformRef.GetComponent<RawImage>().color = new Color(draggingNote.transformRef.GetComponent<RawImage>().color.r,
                    draggingNote.transformRef.GetComponent<RawImage>().color.g,
                    draggingNote.transformRef.GetComponent<RawImage>().color.b, 0);
                draggingNote.transformRef.Find("Text").transform.GetComponent<Text>().color = new Color(draggingNote.transformRef.Find("Text").transform.GetComponent<Text>().color.r,
                    draggingNote.transformRef.Find("Text").transform.GetComponent<Text>().color.g,
                    draggingNote.transformRef.Find("Text").transform.GetComponent<Text>().color.b, 0);
                draggingNote.transformRef.Find("PaperIcon").transform.GetComponent<RawImage>().color = new Color(draggingNote.transformRef.Find("PaperIcon").transform.GetComponent<RawImage>().color.r,
                    draggingNote.transformRef.Find("PaperIcon").transform.GetComponent<RawImage>().color.g,
                    draggingNote.transformRef.Find("PaperIcon").transform.GetComponent<RawImage>().color.b, 255);
            }
            else
            {
                draggingNote.transformRef.GetComponent<RawImage>().color = new Color(draggingNote.transformRef.GetComponent<RawImage>().color.r,
                draggingNote.transformRef.GetComponent<RawImage>().color.g,
                draggingNote.transformRef.GetComponent<RawImage>().color.b, 255);
                draggingNote.transformRef.Find("Text").transform.GetComponent<Text>().color = new Color(draggingNote.transformRef.Find("Text").transform.GetComponent<Text>().color.r,
                    draggingNote.transformRef.Find("Text").transform.GetComponent<Text>().color.g,
                    draggingNote.transformRef.Find("Text").transform.GetComponent<Text>().color.b, 255);
                draggingNote.transformRef.Find("PaperIcon").transform.GetComponent<RawImage>().color = new Color(draggingNote.transformRef.Find("PaperIcon").transform.GetComponent<RawImage>().color.r,
                    draggingNote.transformRef.Find("PaperIcon").transform.GetComponent<RawImage>().color.g,
                    draggingNote.transformRef.Find("PaperIcon").transform.GetComponent<RawImage>().color.b, 0);
            }
        }
        else
        {
            // Resting notes are judged by their own x, and entries without a transform are
            // skipped.
            for (int i = 0; i < storage.Count; i++)
            {
                if (storage[i] != null && storage[i].transformRef != null)
                {
                    Transform noteTransform = storage[i].transformRef;
                    if (noteTransform.position.x <= 0.75f * Screen.width)
                    {
                        noteTransform.GetComponent<RawImage>().color = new Color(noteTransform.GetComponent<RawImage>().color.r,
                        noteTransform.GetComponent<RawImage>().color.g,
                        noteTransform.GetComponent<RawImage>().color.b, 0);
                        noteTransform.Find("Text").transform.GetComponent<Text>().color = new Color(noteTransform.Find("Text").transform.GetComponent<Text>().color.r,
                        noteTransform.Find("Text").transform.GetComponent<Text>().color.g,
                        noteTransform.Find("Text").transform.GetComponent<Text>().color.b, 0);
                        noteTransform.Find("PaperIcon").transform.GetComponent<RawImage>().color = new Color(noteTransform.Find("PaperIcon").transform.GetComponent<RawImage>().color.r,
                    noteTransform.Find("PaperIcon").transform.GetComponent<RawImage>().color.g,
                    noteTransform.Find("PaperIcon").transform.GetComponent<RawImage>().color.b, 255);
                    }
                    else
                    {
                        noteTransform.GetComponent<RawImage>().color = new Color(noteTransform.GetComponent<RawImage>().color.r,
                        noteTransform.GetComponent<RawImage>().color.g,
                        noteTransform.GetComponent<RawImage>().color.b, 255);
                        noteTransform.Find("Text").transform.GetComponent<Text>().color = new Color(noteTransform.Find("Text").transform.GetComponent<Text>().color.r,
                        noteTransform.Find("Text").transform.GetComponent<Text>().color.g,
                        noteTransform.Find("Text").transform.GetComponent<Text>().color.b, 255);
                        noteTransform.Find("PaperIcon").transform.GetComponent<RawImage>().color = new Color(noteTransform.Find("PaperIcon").transform.GetComponent<RawImage>().color.r,
                    noteTransform.Find("PaperIcon").transform.GetComponent<RawImage>().color.g,
                    noteTransform.Find("PaperIcon").transform.GetComponent<RawImage>().color.b, 0);
                    }
                }
            }
        }
    }
}
