/*
 * Shows one page from an assigned array at a time and steps forward or back with wraparound, using
 * an index taken modulo the page count.
 */
using UnityEngine;

public class PageCycler : MonoBehaviour {
    [SerializeField]
    GameObject[] pages;
    int index;

    void Start()
    {
        foreach(GameObject page in pages)
        {
            page.SetActive(false);
        }

        pages[index % pages.Length].SetActive(true);
    }

    public void Next()
    {
        pages[index % pages.Length].SetActive(false);
        pages[++index % pages.Length].SetActive(true);
    }

    public void Previous()
    {
        pages[index % pages.Length].SetActive(false);
        // With 3 pages at index 1, --index yields 0, which is not above 0, so index becomes 3 and
        // 3 % 3 shows page 0.
        index = (--index > 0 ? index : index + pages.Length);
        pages[index % pages.Length].SetActive(true);
    }
}
