/*
 * Passes when the nowAngle step of every listed rotator is one of its accepted answers.
 */
using System.Collections.Generic;
using UnityEngine;

/*控制04 60 低保真第三关 点击关的最终完成的条件；数组间是and关系，数组内是or关系*/

public class g80_checkRotate : MonoBehaviour, INodeCompletionCheck
{
    [System.Serializable]
    public class rotateAnswer
    {
        public g80_rotateAction item;
        /// <summary>
        /// Holds step indices, not degrees; with rotateCount 4, step 1 means 90 degrees.
        /// </summary>
        public List<int> answer = new List<int>();
    }

    public List<rotateAnswer> answers = new List<rotateAnswer>();
    public bool Check()
    {
        // An empty answers list passes.
        for (int i = 0; i < answers.Count; i++)
        {
            if (!answers[i].answer.Contains(answers[i].item.nowAngle))//如果某一数组中的一个true都没有
            {
                return false;//整个校验都不通过
            }
        }
        return true;//全部通过才算通过
    }
}
