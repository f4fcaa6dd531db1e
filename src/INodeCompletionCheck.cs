/*
 * Contract for an object that reports, through Check, whether its node is complete.
 */
using UnityEngine;

public interface INodeCompletionCheck
{
    bool Check();
}
