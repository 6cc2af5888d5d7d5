/*
 * Picks a random sender seat and a receiver from its paired group, then spawns a "MessagePopOut"
 * note beside the sender's picture on "Canvas-Lormedor", storing both IDs in the note's
 * DragDropNoteHelper. Start numbers seats 1 to 25 row by row and runs the first pick. Each pick
 * then starts WaitingToPick, which after 5 seconds sets pick and picks again, so one chain keeps
 * running. The first pick uses pick as set in the inspector; if it is false, nothing is spawned
 * until the retry.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StudentManager : MonoBehaviour
{
    [HideInInspector]
    public static int rows = 5;
    [HideInInspector]
    public static int columns = 5;
    [HideInInspector]
    public int sender, receiver;
    [HideInInspector]
    public int studentID = 1;
    [HideInInspector]
    public int[,] studentMatrix = new int[rows, columns];

    int[] group1A = new int[6], group1B = new int[6], group2A = new int[6], group2B = new int[6];
    public Vector2 studentLocation;
    public bool pick;
    // Start is called before the first frame update
    void Start()
    {
        
        for (int i = 0; i < rows; i++)        
        {
            for (int j = 0; j < columns;j++)
            {
                // IDs run row by row, so ID = row * 5 + col + 1, and the centre seat (2, 2) is 13.
                studentMatrix[i, j] = studentID;
                studentID += 1;
            }
        }
        // start of each group
        group1A[0] = 1;
        group1A[1] = 2;
        group1A[2] = 3;
        group1A[3] = 6;
        group1A[4] = 7;
        group1A[5] = 8;

        // The four groups together hold every ID from 1 to 25 except 13, so any picked sender
        // finds a receiver.
        group1B[0] = 18;
        group1B[1] = 19;
        group1B[2] = 20;
        group1B[3] = 23;
        group1B[4] = 24;
        group1B[5] = 25;

        group2A[0] = 11;
        group2A[1] = 12;
        group2A[2] = 16;
        group2A[3] = 17;
        group2A[4] = 21;
        group2A[5] = 22;

        group2B[0] = 4;
        group2B[1] = 5;
        group2B[2] = 9;
        group2B[3] = 10;
        group2B[4] = 14;
        group2B[5] = 15;

        StudentPicker();
    }
    void StudentPicker()
    {
        // The upper bound of Random.Range on ints is exclusive, so rows and columns 0 to 4 are
        // chosen.
        int row = Random.Range(0, rows);
        int col = Random.Range(0, columns);
        while (row == 2 && col == 2) // exclude the teacher
        {
            row = Random.Range(0, rows);
            col = Random.Range(0, columns);
        }
        // Yields 0 to 5, so any of the six members of a group can be chosen as receiver.
        int member = Random.Range(0, group1A.Length);
        if (pick)
        {
            sender = studentMatrix[row, col];
            if(sender != 13) // exclude the teacher
            {
                // Pairs are 1A with 1B and 2A with 2B, and member picks the same position in the
                // partner group; for example, sender 7 in 1A with member 2 gives receiver 20.
                if (group1A.Contains(sender))
                    receiver = group1B[member];
                else if (group1B.Contains(sender))
                    receiver = group1A[member];
                else if (group2A.Contains(sender))
                    receiver = group2B[member];
                else if (group2B.Contains(sender))
                    receiver = group2A[member];
            }
            
        }
        // Both IDs are still 0 only when no pick has happened yet, so with pick false on the first
        // call nothing is spawned and a retry is scheduled.
        if(sender == 0 && receiver == 0)
        {
            pick = false;
            StartCoroutine(WaitingToPick());
            return;
        }
        GameObject note = Instantiate(Resources.Load<GameObject>("MessagePopOut"), new Vector2(), Quaternion.identity);
        note.transform.SetParent(GameObject.Find("Canvas-Lormedor").transform);
        // As first sibling, the note draws behind the canvas's other children.
        note.transform.SetAsFirstSibling();
        note.GetComponent<DragDropNoteHelper>().tempSender = sender;
        note.GetComponent<DragDropNoteHelper>().tempReceiver = receiver;
        studentLocation = GameObject.Find("StudentTexture").transform.Find("Student" + sender).transform.position;
        // Places the note up and to the right of the sender's picture; studentLocation keeps only
        // x and y.
        note.transform.position = studentLocation + new Vector2(50, 60);
        pick = false;
        StartCoroutine(WaitingToPick());
    }
    // Update is called once per frame
    void Update()
    {
        
    }
    IEnumerator WaitingToPick()
    {
        // WaitForSeconds runs on scaled time, so picks stop while the game is paused.
        yield return new WaitForSeconds(5f);
        pick = true;
        StudentPicker();
    }

    // i = row
    // j = col
}
