/*
 * Builds a random target stack in startHamburger and spawns falling foods under fallParent on a
 * repeating timer. Each caught food is stacked into getParent, until a food whose name holds the
 * given marker is caught. answer keeps the prefab indices of the target stack. check compares
 * getParent's children to answer by name and calls win or fail. fallFoods and getFoods are paired
 * by index, and the last index is used for the final piece.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Random = UnityEngine.Random;

public class g193_createFood : MonoBehaviour
{
    public float time;
    public GameObject[] fallFoods;
    public GameObject[] getFoods;
    public Transform fallParent;
    public Transform getParent;
    public Transform startHamburger;
    public NodeController win;
    public NodeController fail;
    public Vector2 layerMinMax = new Vector2(3, 6);
    List<int> answer = new List<int>();

    private void Awake()
    {
        // The int overload of Random.Range excludes its max, so the default (3, 6) gives 3 to 5
        // layers before the final piece.
        var layerCount = Random.Range((int)layerMinMax.x, (int)layerMinMax.y);
        for (int i = 0; i < layerCount; i++)
        {
            // The exclusive upper bound Length - 1 keeps the final-piece index out of the inner
            // layers. That piece is added exactly once, below.
            var foodIndex = Random.Range(0, fallFoods.Length - 1);
            Instantiate(getFoods[foodIndex], startHamburger).SetActive(true);
            answer.Add(foodIndex);
        }
        var up = Instantiate(getFoods[fallFoods.Length - 1], startHamburger);
        answer.Add(fallFoods.Length - 1);
        up.SetActive(true);
    }
    public void create()
    {
        var food = Instantiate(fallFoods[Random.Range(0, fallFoods.Length)], fallParent);
        food.transform.localPosition = new Vector2(Random.Range(-250f, 250f), 0);
        food.SetActive(true);
        // Each call schedules the next, so spawning repeats every time seconds until stopCreate
        // cancels it.
        Invoke("create", time);
    }
    public void stopCreate()
    {
        CancelInvoke("create");
    }
    public void getFood(Transform Tr)
    {
        // last is the current last child. Moving it back to the end after each instantiate keeps
        // it after every newly added food.
        var last = getParent.GetChild(getParent.childCount - 1);
        for (int i = 0; i < getFoods.Length; i++)
        {
            if (Tr.name.Contains(getFoods[i].name))
            {
                var food = Instantiate(getFoods[i], getParent);
                last.SetAsLastSibling();
                food.SetActive(true);
                if (Tr.name.Contains("汉堡上"))
                {
                    stopCreate();
                    fallParent.gameObject.SetActive(false);
                    last.gameObject.SetActive(false);
                    check();
                }
                Destroy(Tr.gameObject);
            }
        }
    }

    public void DestroyGameObject(GameObject go)
    {
        Destroy(go);
    }

    public async void check()
    {
        // Dragging is stopped, then the comparison waits time seconds before sliding the two
        // stacks together.
        getParent.GetComponent<UIDragTriggerLocal>().bStopDrag = true;
        await Task.Delay((int)(time * 1000));
        startHamburger.gameObject.SetActive(true);
        getParent.DOLocalMoveX(180, 1);
        startHamburger.DOLocalMoveX(-150, 1).OnKill(() =>
        {
            // Children 1 to answer.Count are compared in order, with the first and last children
            // skipped. For example, 4 layers plus the final piece give an answer of 5, which needs
            // 7 children.
            if (getParent.childCount == answer.Count + 2)
            {
                for (int i = 0; i < answer.Count; i++)
                {
                    // The comparison uses fallFoods names at the answer indices. The names of the
                    // caught getFoods copies must therefore contain the falling prefab names at
                    // the same index.
                    if (!getParent.GetChild(i + 1).name.Contains(fallFoods[answer[i]].name))
                    {
                        Debug.LogError(getParent.GetChild(i + 1).name);
                        fail.CheckCompletion();
                        return;
                    }
                }
                win.CheckCompletion();
            }
            else
            {
                fail.CheckCompletion();
            }
        });
    }
}
