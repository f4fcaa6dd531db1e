/*
 * Tags a node component class with its role and a display name or menu path; one class may carry
 * several tags.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class NodeAttribute : Attribute
{
    public enum NodeType
    {
        Setup,
        Check,
        Action,
    }

    public NodeType nodeType { get; }

    public string NodeName { get; }

    public NodeAttribute(NodeType nodeType, string NodeName)
    {
        this.NodeName = NodeName;
        this.nodeType = nodeType;
    }
}
