/*
 * Handles dragging note UI objects for a NoteManager: it picks up a stored note or spawns a new
 * one, and on release it puts the note back into the note list at a slot, hands it to the teacher
 * area, or delivers it to a student seat. All methods share the NoteManager's dragging flag and
 * draggingNote, so only one note is carried at a time, and a drag start must set them before
 * OnDragEnd acts. Drops update the NoteManager's counter and spawn an EmoteAnimation whose type
 * comes from the dragged note's row in the table.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragDropNoteHelper : MonoBehaviour
{
    /// <summary>
    /// Position of this note in the NoteManager storage list, read when a drag starts from it.
    /// </summary>
    public int index;

    /// <summary>
    /// Sender and receiver values handed to SpawnNote when a new note is dragged out of this
    /// object.
    /// </summary>
    internal int tempSender, tempReceiver;
    
    public void OnDragStart()
    {
        
        // Ignores a second drag while another note is already being carried.
        if (transform.parent.GetComponent<NoteManager>().dragging) {
            return;
        }

        // Stored notes can only be picked up in the right quarter of the screen: at a width of
        // 1920 the pointer x must exceed 1440.
        if(Input.mousePosition.x > 0.75f * Screen.width)
        {
            transform.parent.GetComponent<NoteManager>().draggingNote = transform.parent.GetComponent<NoteManager>().storage[index];

            // Moving the note last among its siblings draws it on top of the others while dragged.
            transform.parent.GetComponent<NoteManager>().draggingNote.transformRef.SetAsLastSibling();

            // A note that has already been dropped once highlights its recipient seat during the
            // drag; OnDragEnd cancels every highlight.
            if (!GameObject.Find("NoteManager").GetComponent<NoteManager>().draggingNote.firstDrag)
            {
                transform.parent.GetComponent<NoteManager>().RegisterShine(transform.parent.GetComponent<NoteManager>().draggingNote.to);
            }
            // The note leaves the list while carried, and OnDragEnd adds it back at a slot unless
            // it is delivered or handed to the teacher.
            transform.parent.GetComponent<NoteManager>().RemoveFromList(transform.parent.GetComponent<NoteManager>().draggingNote);

            // Set stuff so that it's being dragged
            transform.parent.GetComponent<NoteManager>().dragging = true;
        }
    }

    public void OnSpawnDrag()
    {
        if(GameObject.Find("NoteManager").GetComponent<NoteManager>().dragging)
        {
            return;
        }

        // Creates a note from this object's sender and receiver and starts dragging it from the
        // pointer position.
        NoteManager.Note note = 
            GameObject.Find("NoteManager").GetComponent<NoteManager>().SpawnNote(
                tempSender, 
                tempReceiver);

        note.transformRef.position = Input.mousePosition;

        GameObject.Find("NoteManager").GetComponent<NoteManager>().draggingNote = note;

        GameObject.Find("NoteManager").GetComponent<NoteManager>().draggingNote.transformRef.SetAsLastSibling();
        // Set stuff so that it's being dragged
        GameObject.Find("NoteManager").GetComponent<NoteManager>().dragging = true;

        // With exactly one child, this object's image is made fully transparent, the same
        // condition under which OnDragEnd destroys it after the first drop.
        if(gameObject.transform.childCount == 1)
        {
            gameObject.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        }
    }

    internal void OnDropOnTeacher(NoteManager.Note note)
    {
        // The emote is parented under StudentTexture but placed over the teacher, and column 2 of
        // the dragged note's table row picks its type.
        GameObject emote = Instantiate<GameObject>(Resources.Load<GameObject>("EmoteAnime"), GameObject.Find("StudentTexture").transform);
        emote.transform.position = GameObject.Find("TeacherTexture").transform.position;
        GameObject.Find("NoteManager").GetComponent<NoteManager>().counter.reported++;
        emote.GetComponent<EmoteAnimation>().type = (int)GameObject.Find("NoteManager").GetComponent<NoteManager>().table[GameObject.Find("NoteManager").GetComponent<NoteManager>().draggingNote.message][2];
        emote.GetComponent<EmoteAnimation>().start = true;
    }

    internal void OnDropOnStudent(NoteManager.Note note, int student)
    {
        // Seat 13 counts the note as kept and shows no emote; OnDragEnd skips 13 when cancelling
        // highlights but not when hit-testing seats, so a drop there lands here.
        if(student == 13)
        {
            GameObject.Find("NoteManager").GetComponent<NoteManager>().counter.kept++;
            return;
        }

        GameObject emote = Instantiate<GameObject>(Resources.Load<GameObject>("EmoteAnime"), GameObject.Find("StudentTexture").transform);
        emote.transform.position = GameObject.Find("StudentTexture").transform.Find("Student" + student).transform.position;

        // A drop on the note's own recipient counts as delivered and uses table column 0; any
        // other seat counts as messed and uses column 1.
        if (student == GameObject.Find("NoteManager").GetComponent<NoteManager>().draggingNote.to)
        {
            GameObject.Find("NoteManager").GetComponent<NoteManager>().counter.delivered++;

            emote.GetComponent<EmoteAnimation>().type = (int)GameObject.Find("NoteManager").GetComponent<NoteManager>().table[GameObject.Find("NoteManager").GetComponent<NoteManager>().draggingNote.message][0];
            emote.GetComponent<EmoteAnimation>().start = true;
        } else
        {
            GameObject.Find("NoteManager").GetComponent<NoteManager>().counter.messed++;

            emote.GetComponent<EmoteAnimation>().type = (int)GameObject.Find("NoteManager").GetComponent<NoteManager>().table[GameObject.Find("NoteManager").GetComponent<NoteManager>().draggingNote.message][1];
            emote.GetComponent<EmoteAnimation>().start = true;
        }
    }


    public void OnDragEnd()
    {
        // Returns at once when no drag is in progress; every path past this point clears dragging.
        if (!GameObject.Find("NoteManager").GetComponent<NoteManager>().dragging) return;

        // firstDrag is still true here because it is cleared only further down; the object is
        // hidden now and destroyed at the end of the frame.
        if (GameObject.Find("NoteManager").GetComponent<NoteManager>().draggingNote.firstDrag && gameObject.transform.childCount == 1)
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }

        // Clears the recipient highlight on every seat from 1 to 25 except 13.
        for(int i = 1; i <= 25; i++)
        {
            if(i == 13) continue;

            GameObject.Find("NoteManager").GetComponent<NoteManager>().CancelShine(i);
        }

        if (Input.mousePosition.x > 0.75f * Screen.width)
        {
            // Defaults to storage.Count, appending at the end, when the pointer is over none of
            // the four slots.
            int target = GameObject.Find("NoteManager").GetComponent<NoteManager>().storage.Count;

            for(int i = 0; i <= 3; i++)
            {
                // The hit test compares the pointer's offset from the slot position with the
                // slot's local rect: for a slot at (1600, 500) whose rect runs from -50 to 50 on
                // both axes, a pointer at (1620, 480) gives the offset (20, -20), which is inside.
                Vector2 inner = new Vector2(Input.mousePosition.x - GameObject.Find("NoteTargetArea").transform.Find(i.ToString()).transform.position.x, Input.mousePosition.y - GameObject.Find("NoteTargetArea").transform.Find(i.ToString()).transform.position.y);

                Rect r = GameObject.Find("NoteTargetArea").transform.Find(i.ToString()).GetComponent<RectTransform>().rect;

                if (r.xMin <= inner.x && r.xMax >= inner.x &&
                r.yMin <= inner.y && r.yMax >= inner.y)
                {
                    target = i;
                    break;
                }
            }

            // Clearing firstDrag before re-adding lets a later drag of this note be delivered to a
            // seat.
            GameObject.Find("NoteManager").GetComponent<NoteManager>().draggingNote.firstDrag = false;
            GameObject.Find("NoteManager").GetComponent<NoteManager>().AddNoteToList(GameObject.Find("NoteManager").GetComponent<NoteManager>().draggingNote, target);
            GameObject.Find("NoteManager").GetComponent<NoteManager>().dragging = false;
        } else
        {
            Vector2 inner = new Vector2(Input.mousePosition.x - GameObject.Find("TeacherTargetArea").transform.position.x, Input.mousePosition.y - GameObject.Find("TeacherTargetArea").transform.position.y);
            Rect r = GameObject.Find("TeacherTargetArea").GetComponent<RectTransform>().rect;
            if (r.xMin <= inner.x && r.xMax >= inner.x &&
                r.yMin <= inner.y && r.yMax >= inner.y)
            {
                // The note is used up: its object is destroyed and it is not returned to the list.
                OnDropOnTeacher(GameObject.Find("NoteManager").GetComponent<NoteManager>().draggingNote);
                Destroy(GameObject.Find("NoteManager").GetComponent<NoteManager>().draggingNote.transformRef.gameObject);
                GameObject.Find("NoteManager").GetComponent<NoteManager>().dragging = false;
            }
            else
            {
                // Find the seat under the pointer
                int target = 0;

                // A target of 0 means no seat is under the pointer, since seats are numbered 1 to
                // 25.
                for(int i = 1; i <= 25; i++)
                {
                    inner = new Vector2(Input.mousePosition.x - GameObject.Find("StudentTargetArea").transform.Find("Student" + i).transform.position.x, Input.mousePosition.y - GameObject.Find("StudentTargetArea").transform.Find("Student" + i).transform.position.y);
                    Rect local = GameObject.Find("StudentTargetArea").transform.Find("Student" + i).GetComponent<RectTransform>().rect;

                    if (local.xMin <= inner.x && local.xMax >= inner.x &&
                    local.yMin <= inner.y && local.yMax >= inner.y)
                    {
                        target = i;
                        break;
                    }
                }

                // A freshly spawned note, which still has firstDrag set, or a drop that misses
                // every seat falls through to the else branch and goes back into the list.
                if (target != 0 && !GameObject.Find("NoteManager").GetComponent<NoteManager>().draggingNote.firstDrag) 
                {
                    OnDropOnStudent(GameObject.Find("NoteManager").GetComponent<NoteManager>().draggingNote, target);
                    Destroy(GameObject.Find("NoteManager").GetComponent<NoteManager>().draggingNote.transformRef.gameObject);
                    GameObject.Find("NoteManager").GetComponent<NoteManager>().dragging = false;
                } else
                {
                    // Same slot search as the right-side branch, with the pointer anywhere on
                    // screen.
                    target = GameObject.Find("NoteManager").GetComponent<NoteManager>().storage.Count;

                    for (int i = 0; i <= 3; i++)
                    {
                        inner = new Vector2(Input.mousePosition.x - GameObject.Find("NoteTargetArea").transform.Find(i.ToString()).transform.position.x, Input.mousePosition.y - GameObject.Find("NoteTargetArea").transform.Find(i.ToString()).transform.position.y);

                        Rect r2 = GameObject.Find("NoteTargetArea").transform.Find(i.ToString()).GetComponent<RectTransform>().rect;

                        if (r2.xMin <= inner.x && r2.xMax >= inner.x &&
                        r2.yMin <= inner.y && r2.yMax >= inner.y)
                        {
                            target = i;
                            break;
                        }
                    }

                    GameObject.Find("NoteManager").GetComponent<NoteManager>().draggingNote.firstDrag = false;
                    GameObject.Find("NoteManager").GetComponent<NoteManager>().AddNoteToList(GameObject.Find("NoteManager").GetComponent<NoteManager>().draggingNote, target);
                    GameObject.Find("NoteManager").GetComponent<NoteManager>().dragging = false;
                }
            }
            
        }
    }
}
