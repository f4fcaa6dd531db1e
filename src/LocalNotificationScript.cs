/*
 * Keeps a serialized list of multilingual notification bodies set in the inspector; Awake is
 * empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalNotificationScript : MonoBehaviour
{
    [Serializable]
    public class NotifyMessage
    {
        public MultiLanguageText Body;
    }

    [SerializeField]
    private List<NotifyMessage> MessageList;

    private void Awake()
    {
    }
}
