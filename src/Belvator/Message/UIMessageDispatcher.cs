/// <summary>
/// UIMessageDispatcher
/// UIModule内部中介者
/// </summary>

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Belvator.Message
{
    public class UIMessageDispatcher
    {
        private static UIMessageDispatcher _instance;

        /// <summary>
        /// The nested class holds the only instance; its static field is created when Instance is
        /// first read, and the private constructor stops other code from making another dispatcher.
        /// </summary>
        private class Nested
        {
            public static readonly UIMessageDispatcher _instance = new UIMessageDispatcher(); 
        }

        public static UIMessageDispatcher Instance
        {
            get
            {
                return Nested._instance;
            }
        }

        //注册表
        Dictionary<UIMessageID, SortedList> _dict = new Dictionary<UIMessageID, SortedList>();

        /// <summary>
        /// Adds entity as a key in the SortedList for msgId, creating the list on first
        /// registration. SortedList orders keys by their own comparison, and that order is the
        /// order in which SendMessage and PostMessage visit receivers. Registering the same entity
        /// twice for one ID throws, because SortedList.Add rejects duplicate keys.
        /// </summary>
        public void RegisterMessage(UIMessageID msgId, UIEntity entity)
        {
            SortedList beregLst = null;
            if (_dict.ContainsKey(msgId))
            {
                beregLst = _dict[msgId];
            }
            else
            {
                beregLst = new SortedList();
            }
            beregLst.Add(entity, null);
            _dict[msgId] = beregLst;
        }

        /// <summary>
        /// Unknown IDs and entities that are not registered are ignored. A list that becomes empty
        /// stays in the dictionary, so later sends for that ID find it and loop zero times.
        /// </summary>
        public void UnRegisterMessage(UIMessageID msgId, UIEntity entity)
        {
            if (_dict.ContainsKey(msgId))
            {
                SortedList beregLst = _dict[msgId];
                if (beregLst.ContainsKey(entity))
                {
                    beregLst.Remove(entity);
                }
            }
        }

        private UIMessageDispatcher()
        { }

        public void SendMessage(UIMessageID msgId, UIEntity entity, object extraInfo)
        {
            SendMessage(msgId, entity, extraInfo, null);
        }

        /// <summary>
        /// Delivers the message at once through HandleMessage, either to one target or, as a
        /// broadcast, along the sorted receiver list.
        /// </summary>
        public void SendMessage(UIMessageID msgId, UIEntity entity, object extraInfo, object extraInfo2)
        {
            if (!_dict.ContainsKey(msgId))
            {
                return;
            }
                
            SortedList beregLst = _dict[msgId];
            UITelegram msg = new UITelegram((int)msgId, null, -1, extraInfo, extraInfo2);

            // The message goes only to entity when it is non-null and registered for this ID. A
            // null or unregistered entity falls through to a broadcast to every receiver in sorted
            // order.
            if (entity != null && beregLst.ContainsKey(entity))
            {
                //仅发送给指定对象
                entity.HandleMessage(msg);
            }
            else
            {
                for (int i = 0; i < beregLst.Count; i++)
                {
                    UIEntity receiver = (UIEntity)beregLst.GetKey(i);
                    // A receiver whose HandleMessage returns false is skipped and cannot block
                    // anyone. Only a receiver that handled the message applies its BlockType.
                    if (!receiver.HandleMessage(msg))
                    {
                        continue;
                    }

                    // BlockAll ends delivery, so no later receiver gets the message.
                    if (receiver.BlockType == UIEntity.UIBlockType.BlockAll)
                    {
                        break;
                    }

                    // BlockLower still delivers to the following receivers whose Priority equals
                    // this receiver's, then ends the whole send at the first different Priority.
                    // Example: priorities 5, 5, 3 in list order, and the first receiver blocks
                    // lower: the second receiver gets the message and the third does not. The
                    // peers' return values and their own BlockType are not checked.
                    if (receiver.BlockType == UIEntity.UIBlockType.BlockLower)
                    {
                        for (int j = i + 1; j < beregLst.Count; j++)
                        {
                            UIEntity peer = (UIEntity)beregLst.GetKey(j);
                            if (receiver.Priority == peer.Priority)
                            {
                                peer.HandleMessage(msg);
                            }
                            else
                            {
                                return;
                            }
                        }
                        return;
                    }
                }
            }
        }

        public void PostMessage(UIMessageID msgId, UIEntity entity, object extraInfo)
        {
            PostMessage(msgId, entity, extraInfo, null);
        }

        /// <summary>
        /// Walks the list the same way as SendMessage but queues the message with AddMessage. There
        /// is no handled result here, so every receiver it reaches counts, and the first one with a
        /// blocking type applies its rule.
        /// </summary>
        public void PostMessage(UIMessageID msgId, UIEntity entity, object extraInfo, object extraInfo2)
        {
            if (!_dict.ContainsKey(msgId))
            {
                return;
            }
                
            SortedList beregLst = _dict[msgId];
            UITelegram msg = new UITelegram((int)msgId, null, -1, extraInfo, extraInfo2);

            if (entity != null && beregLst.ContainsKey(entity))
            {
                //仅发送给指定对象
                entity.AddMessage(msg);
            }
            else
            {
                for (int i = 0; i < beregLst.Count; i++)
                {
                    UIEntity receiver = (UIEntity)beregLst.GetKey(i);
                    receiver.AddMessage(msg);
                    if (receiver.BlockType == UIEntity.UIBlockType.BlockAll)
                    {
                        break;
                    }

                    if (receiver.BlockType == UIEntity.UIBlockType.BlockLower)
                    {
                        for (int j = i + 1; j < beregLst.Count; j++)
                        {
                            UIEntity peer = (UIEntity)beregLst.GetKey(j);
                            if (receiver.Priority == peer.Priority)
                            {
                                peer.AddMessage(msg);
                            }
                            else
                            {
                                return;
                            }
                        }
                        return;
                    }
                }
                
            }
        }
    }

}
