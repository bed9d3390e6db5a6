/*
 * Fills a new array with stageReach codes, each from 0 to 3 because the int maximum is exclusive,
 * then logs and returns it.
 */
using UnityEngine;

public class NoteRandomizer
{
    int[] noteArr;
    public int[] RandomNote(int stageReach)
    {
        noteArr = new int[stageReach];

        for (int i = 0; i < noteArr.Length; i++)
        {
            noteArr[i] = Random.Range(0, 4);
        }

        Debug.Log($"노트 랜덤화 완료! [{string.Join(", ", noteArr)}]");

        return noteArr;
    }
}
