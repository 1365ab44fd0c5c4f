/*
 * Drives a block-merging puzzle: a left click selects a block, and a second click on an adjacent
 * block with the same tag pairs them. After a short delay both are destroyed and the next tier is
 * spawned where the second one stood, with a Green pair loading the next level instead.
 * numberSelected and isSwitching carry the selection state between Update and the merge coroutine.
 * Keys reload the scene, jump to a named level or quit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class PuzzleManagerScript : MonoBehaviour
{

    /// <summary>
    /// Only colliders on these layers can be clicked, and each object on them needs a
    /// RedBlockScript, because the click handler uses it without a null check.
    /// </summary>
    [SerializeField] private LayerMask selectable;
    private List<GameObject> selectedObjects;
    private string blockTag;
    private int numberSelected;
    /// <summary>
    /// Positions of the first and second clicked blocks; the merged block appears at secondPos.
    /// </summary>
    private Vector3 firstPos,secondPos;
    /// <summary>
    /// True from the second valid click until BlockDestroy runs, so clicks are ignored while a pair
    /// is merging.
    /// </summary>
    private bool isSwitching;
    private int listCount;
    private int listDestroy;
    private int nextScene;
    public GameObject yellowBlock,orangeBlock,blueBlock,greenBlock;
    public AudioSource clickSource,unclickSource,combineSource,victorySource,resetSource;
    void Start()
    {
        selectedObjects = new List<GameObject>();
        nextScene = SceneManager.GetActiveScene().buildIndex + 1;
        // Wraps to the first scene after the last level: from build index 2, nextScene becomes 3
        // and is reset to 0.
        if (nextScene == 3)
        {
            nextScene = 0;
        }
    }

    void Update()
    {
        listCount = selectedObjects.Count;
        RaycastHit hit;
        if (Input.GetMouseButtonDown(0) && !isSwitching)
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, selectable))
            {
                RedBlockScript redBlockScript = hit.collider.GetComponent<RedBlockScript>();
                if (!redBlockScript.selected)
                {
                    if (numberSelected == 0)
                    {
                        clickSource.Play();
                        selectedObjects.Add(hit.collider.gameObject);
                        redBlockScript.selected = true;
                        redBlockScript.Selected();
                        blockTag = redBlockScript.tag;
                        numberSelected = 1;
                        firstPos = redBlockScript.transform.position;
                    }
                    else if (redBlockScript.tag == blockTag && numberSelected == 1)
                    {
                        // Only neighbours one unit apart on an axis pass: (0,0,0) to (1,0,0) gives
                        // 1, while a diagonal at (1,1,0) gives about 1.41 and is ignored.
                        if (Vector3.Distance(redBlockScript.transform.position, firstPos)<1.01)
                        {
                            clickSource.Play();
                            secondPos = redBlockScript.transform.position;
                            selectedObjects.Add(hit.collider.gameObject);
                            redBlockScript.selected = true;
                            redBlockScript.Selected();
                            numberSelected = 2;
                            isSwitching = true;
                            StartCoroutine(SecondBlock());
                        }
                    }

                }
                else
                {
                    unclickSource.Play();
                    // Only the first block can be selected here; deselecting it resets the count
                    // to 0, so the next click starts a new selection.
                    selectedObjects.Remove(hit.collider.gameObject);
                    redBlockScript.selected = false;
                    redBlockScript.Selected();
                    numberSelected = 0;
                }
            }
        }

        //button inputs
        if (Input.GetKey(KeyCode.R))
        {
            // GetKey is true on every frame R is held, so each such frame plays the sound and
            // starts another reload.
            resetSource.Play();
            StartCoroutine(Reset());
        }
        if (Input.GetKey(KeyCode.Alpha1))
        {
            SceneManager.LoadScene("LevelOne");
        }
        if (Input.GetKey(KeyCode.Alpha2))
        {
            SceneManager.LoadScene("LevelTwo");
        }
        if (Input.GetKey(KeyCode.Alpha3))
        {
            SceneManager.LoadScene("LevelThree");
        }
        if (Input.GetKey("escape"))
        {
            Application.Quit();
        }
    }
    IEnumerator SecondBlock()
    {
        // Both blocks stay visible in their selected material for half a second before the merge.
        yield return new WaitForSeconds(.5f);
        BlockDestroy();
        CreateNewBlock();
        numberSelected = 0;
    }
    IEnumerator Victory()
    {
        // Waits 1.25 seconds after the victory sound starts before loading nextScene.
        yield return new WaitForSeconds(1.25f);
        SceneManager.LoadScene(nextScene);

    }
    IEnumerator Reset()
    {
        yield return new WaitForSeconds(.25f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    void BlockDestroy()
    {
        combineSource.Play();
        // listCount was read at the start of this frame's Update, so it counts both blocks.
        listDestroy = listCount;
        
        for (int i = listDestroy-1; i>= 0; i--)
        {
            
            Destroy(selectedObjects[i].gameObject);
            // Clicks are accepted again once the pair is destroyed.
            isSwitching = false;
        }
        selectedObjects.Clear();
    }
    void CreateNewBlock()
    {
        // Each tag advances one step (Red, Orange, Yellow, Blue, Green); a Green pair spawns
        // nothing and starts the victory delay, and any other tag does nothing.
        if (blockTag == "Red")
        {
            Instantiate(orangeBlock, secondPos, Quaternion.identity);

        }
        else if (blockTag == "Orange")
        {
            Instantiate(yellowBlock,secondPos,Quaternion.identity);
        }
        else if (blockTag == "Yellow")
        {
            Instantiate(blueBlock,secondPos,Quaternion.identity);
        }
        else if (blockTag == "Blue")
        {
            Instantiate(greenBlock, secondPos, Quaternion.identity);
        }
        else if (blockTag == "Green")
        {
            victorySource.Play();
            StartCoroutine(Victory());
        }

    }

}
