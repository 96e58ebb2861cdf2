/*
 * Holds one leaderboard's rows: AddElement clones the row prefab under the parent and keeps its
 * script in ElementList, and Clear destroys those clones so a fresh reply can be drawn.
 * PlayerElement is a separate fixed row that neither method touches.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeaderBoardView : MonoBehaviour
{
    public Transform LeaderBoardElementParrent;
    public GameObject LeaderBoardElement;
    public List<LeaderBoardElement> ElementList;
    public LeaderBoardElement PlayerElement;
    // Use this for initialization
    public void Init()
    {

    }

    public void Clear()
    {
        // A null list has no rows to destroy, so it is only created.
        if (ElementList == null)
        {
            ElementList = new List<LeaderBoardElement>();
            return;
        }

        for (int i = 0; i < ElementList.Count; i++)
        {
            Destroy(ElementList[i].gameObject);
        }
        // Emptied right away even though Unity removes destroyed objects at frame end, so rows
        // added after Clear are not in the list being cleared.
        ElementList.Clear();
    }

    public void AddElement(int rank, int score, string name)
    {
        if (ElementList == null)
        {
            ElementList = new List<LeaderBoardElement>();
        }

        var element = Instantiate(LeaderBoardElement, LeaderBoardElementParrent, false);
        // Rank is used as the sibling index, so rank 1 sits at index 1 and index 0 stays with
        // whatever child is first under the parent.
        element.transform.SetSiblingIndex(rank);
        var elementScript = element.GetComponent<LeaderBoardElement>();
        elementScript.Init(name, score.ToString(), rank.ToString());
        ElementList.Add(elementScript);
    }
}
