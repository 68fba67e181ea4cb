/// <summary>
/// UIEntity
/// UIModule内部的消息接收者：按消息ID登记处理函数，由UIMessageDispatcher按优先级投递
/// </summary>

using UnityEngine;
using System;
using System.Collections.Generic;

namespace Belvator.Message
{
    public class UIEntity : MonoBehaviour, IComparable
    {
        public enum UIBlockType
        {
            None,
            BlockLower,
            BlockAll
        }

        private static int _created;
        private readonly int _order = ++_created;

        //处理函数表
        private Dictionary<int, Func<UITelegram, bool>> _handlers = new Dictionary<int, Func<UITelegram, bool>>();
        //PostMessage投递的消息，在Update中处理
        private Queue<UITelegram> _messages = new Queue<UITelegram>();

        public int Priority { get; set; }

        public UIBlockType BlockType { get; set; }

        void Awake()
        {
            Load();
        }

        void OnDestroy()
        {
            UnLoad();
        }

        void Update()
        {
            while (_messages.Count > 0)
            {
                HandleMessage(_messages.Dequeue());
            }
        }

        protected virtual void Load()
        { }

        protected virtual void UnLoad()
        { }

        public void RegisterMessage(UIMessageID msgId, UIEntity entity, Func<UITelegram, bool> handler)
        {
            entity._handlers[(int)msgId] = handler;
            UIMessageDispatcher.Instance.RegisterMessage(msgId, entity);
        }

        public void UnRegisterMessage(UIMessageID msgId, UIEntity entity)
        {
            entity._handlers.Remove((int)msgId);
            UIMessageDispatcher.Instance.UnRegisterMessage(msgId, entity);
        }

        public bool HandleMessage(UITelegram msg)
        {
            Func<UITelegram, bool> handler;
            if (!_handlers.TryGetValue(msg._msgId, out handler))
            {
                return false;
            }
            return handler(msg);
        }

        public void AddMessage(UITelegram msg)
        {
            _messages.Enqueue(msg);
        }

        //优先级高的排在前面；同优先级按创建先后，两个对象从不相等
        public int CompareTo(object obj)
        {
            UIEntity other = (UIEntity)obj;
            if (Priority != other.Priority)
            {
                return other.Priority.CompareTo(Priority);
            }
            return _order.CompareTo(other._order);
        }
    }
}
