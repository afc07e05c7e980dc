using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using System;

namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// The main signal sender for the project. All signals received by the SynapseWrapper are placed
    /// onto the 'SynapseBus' and are sent to each SynapseController.
    /// </summary>
    public class Transmitter : MonoBehaviour
    {
        /// <summary>
        /// Receives each command already converted to a JSON string.
        /// </summary>
        public delegate void SendCommandDelegate(string json);
        public event SendCommandDelegate onSendCommand; 
        /*
        //in some cases it may be need to subscribe some non MonoBehavour listener 
        ChangeValueListener listener = new ChangeValueListener();
        Transmitter.instance.AddNonMonoBehaviorListener( typeof(TestChangeValueSC) , listener);

        but it should be unsubsribed on destroy 
        Transmitter.instance.RemoveNonMonoBehaviorListener( typeof(TestChangeValueSC) , listener);
        */
        Dictionary<System.Type, List<IListener>> m_nonMonoBehaviorCommandListeners;

        public static Transmitter instance
        {get;private set;}

        /// <summary>
        /// A second Transmitter logs an error and skips setup, but its object is not destroyed and
        /// stays in the scene.
        /// </summary>
        void Awake()
        {
            if (instance != null)
            {
                Debug.LogError("Synapse duplicated!");
                return;
            }
            instance = this;
            // Created only by the first instance; a duplicate leaves its own dictionary null.
            m_nonMonoBehaviorCommandListeners = new Dictionary<Type, List<IListener>>();

            // Survives scene loads, so non-MonoBehaviour registrations persist across scenes.
            DontDestroyOnLoad(this.gameObject);
        }

        /// <summary>
        /// Duplicates are not checked, so adding the same listener twice makes it handle each
        /// command twice.
        /// </summary>
        public void AddNonMonoBehaviorListener( Type synapseCommandType , IListener listener )
        {
            if (!IsValidNonMonobehaviorListener(synapseCommandType, listener))
            {
                Debug.LogError("Invalid  parameters in AddDynamicCommandListener");
                return;
            }


            // Listeners are keyed by the exact command type; a subclass command does not reach
            // listeners registered for its base type.
            if (m_nonMonoBehaviorCommandListeners.ContainsKey(synapseCommandType))
            {
                m_nonMonoBehaviorCommandListeners[synapseCommandType].Add(listener);
            }
            else
            {
                List<IListener> items = new List<IListener>();
                items.Add(listener);
                m_nonMonoBehaviorCommandListeners.Add(synapseCommandType, items);
            }

        }

        /// <summary>
        /// For non  broadcast commands 
        /// if command should be accesseble for all listeners use 
        /// standart way - ReceiveCommand
        /// set command listeners in classes that inherit MonoBehaviour 
        /// or will added to instances that inherit IListener with following 
        /// methods for special needs:
        ///     AddNonMonoBehaviorListener
        ///     RemoveNonMonoBehaviorListener
        /// </summary>
        /// <param name="command"></param>
        public void SendCommandToDynamicListeners(SynapseCommand command)
        {
            // Null commands are ignored without any log.
            if (command == null)
                return;

            // Sends only to onSendCommand subscribers as JSON; it skips both listener lists.
            if (onSendCommand!= null )
            {
                onSendCommand(Saver.instance.ConvertObjectToString(command));
            }
            else
                Debug.LogWarning("onsendcommand was null");
        }

        /// <summary>
        /// Parses a command from JSON and passes it on to ReceiveCommand.
        /// </summary>
        /// <param name="commandInJson"></param>
        public void  ReceiveCommandString(string commandInJson)
        {
            // A string that fails to parse, or a result that is not a SynapseCommand, ends up as
            // null and is logged by ReceiveCommand.
            var command = Loader.instance.LoadObjectFromString(commandInJson) as SynapseCommand;
            ReceiveCommand(command);
        }
        public void ReceiveCommand(SynapseCommand command)
        {
            if (command == null)
            {
                Debug.LogError("Sent params parsing problem!");
                return;
            }

           // MonoBehaviour listeners are always notified before non-MonoBehaviour ones.
           NotifyAllMonoBehaviorCommandListener(command); 
           NotifyAllNonMonobehaviorCommandListener(command); 
        }

        void  NotifyAllNonMonobehaviorCommandListener(SynapseCommand command)
        {
            // Matched by exact runtime type, the same rule used at registration.
            if (!m_nonMonoBehaviorCommandListeners.ContainsKey(command.GetType()))
            {
                return;
            }
            var listenersOfCurrentCommand = m_nonMonoBehaviorCommandListeners[command.GetType()];
            
            // A handler that adds a listener for this same command type changes the list during
            // the loop, which throws.
            foreach (var listenerObj in listenersOfCurrentCommand)
            {
                var listenerType = listenerObj.GetType();
                // Get the type of the current class, and then get implemented interface(s).

               var implementedInterfaces = listenerType.GetInterfaces();

               foreach (var inter in implementedInterfaces)
               {
                    if (!inter.IsGenericType)
                    {
                        continue;
                    }

                    var interargs = inter.GetGenericArguments();

                    if (interargs.Length != 1)
                    {
                        continue;
                    }

                    if (command.GetType() != interargs[0])
                    {
                        continue;
                    }

                            // Takes the interface's first method, relying on ISynapseListener<T>
                            // declaring HandleSC as its only method.
                            var method = inter.GetMethods()[0];

                            try
                            {
                                // Each handler's exception is logged and the loop goes on, so one
                                // failing listener does not stop the others.
                                method.Invoke(listenerObj, new object[] { command });
                            }
                            catch (Exception ex)
                            {
                                Debug.LogError("Error when command = " + command + 
                                " was handled by object of type " + listenerObj.GetType());
                                Debug.LogException(ex);
                            }

                }

            }
        }

        void NotifyAllMonoBehaviorCommandListener(SynapseCommand command)
        {

            // Finds only active and enabled objects, so disabled listeners get nothing; this scans
            // every MonoBehaviour on each command.
            var mobs = UnityEngine.MonoBehaviour.FindObjectsOfType(typeof(MonoBehaviour));

            //Note: This method is a bit iffy, it depends on us only
            // sending Listener types with their events.
            foreach (var scriptObj in mobs)
            {
                // Only MonoBehaviours that implement IListener are considered.
                if (!(scriptObj is IListener))
                {
                    continue;
                }

                var scriptType = scriptObj.GetType();
                // Get the type of the current class, and then get implemented interface(s).

                var implementedInterfaces = scriptType.GetInterfaces();

                foreach (var inter in implementedInterfaces)
                {
                    if (!inter.IsGenericType)
                    {
                        continue;
                    }

                    var interargs = inter.GetGenericArguments();

                    if (interargs.Length != 1)
                    {
                        continue;
                    }

                    // Only an exact type match is handled; a class with several
                    // ISynapseListener<T> interfaces is called once per matching interface.
                    if (command.GetType() != interargs[0])
                    {
                        continue;
                    }

                    var method = inter.GetMethods()[0];

                    try
                    {
                        // Reflection wraps handler errors in TargetInvocationException; the real
                        // cause is inside ex.
                        method.Invoke(scriptObj, new object[] { command });
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("Error when try execute sinapce command command = " + command +
                            " was handled by object of type " + scriptObj.GetType() + " with name = " + ((Component)scriptObj).gameObject.name);
                        Debug.LogException(ex);
                    }
                }


            }
        }
        bool IsValidNonMonobehaviorListener(Type synapseCommandType, IListener objInScene)
        {
            if ( synapseCommandType == null || objInScene == null)
            {
                Debug.LogError("IsValidNonMonobehaviorListener falied: parametrs should be not null");
                return false;
            }


            // MonoBehaviours are rejected because they are already found by the scene scan and
            // would otherwise be notified twice.
            if ( objInScene is UnityEngine.MonoBehaviour )
            {
                Debug.LogError("IsValidNonMonobehaviorListener falied: MonoBehaviour always get notification if " +
                    "it active and enabled(you can turn off it if you want that Monobehavoir not recive notification), " +
                    "you can not add it as dynamic listener");
                return false;
            }

            var objType = objInScene.GetType();
            // Get the type of the current class, and then get implemented interface(s).
            var implementedInterfaces = objType.GetInterfaces();

            // Accepts the first single-argument generic interface whose argument equals the
            // command type.
            foreach (var inter in implementedInterfaces)
            {
                if (!inter.IsGenericType)
                {
                    continue;
                }

                var interargs = inter.GetGenericArguments();

                if (interargs.Length != 1)
                {
                    continue;
                }

                if (synapseCommandType != interargs[0])
                {
                    continue;
                }

                return true;
            }

            // Reached when no such interface matches, so the listener would never be called for
            // this type.
            Debug.LogError("IsValidNonMonobehaviorListener falied: type " + objInScene.GetType() + "" +
                " do not support interface ISynapseListener <" + synapseCommandType + ">");
            return false;
        }
    }

}
