/*
 * Contract for an object that configures itself from a given NodeController.
 */
using UnityEngine;
using UniRx;

public interface INodeSetup
{
    void Setup(NodeController nc);
}
