/*
 * Checks three framework pieces in the test scene: a coroutine that yields a value, the internal
 * button that tells a hold from a click (reached by reflection), and a MonoBehaviour singleton
 * made on demand that survives a scene load. The assertions put a one-second wait at 50 frames, so
 * each frame of RunFrames counts as 20 ms of game time.
 */
using System.Collections;
using CYDAVIK.Core.Frameworks.V1;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FrameworkBaseTests : SceneTest
    {
        /// <summary>
        /// Waits one second and then yields 42. The routine's Value stays at its default until that
        /// value is yielded.
        /// </summary>
        static IEnumerator Answer()
        {
            yield return new WaitForSeconds(1f);
            yield return 42;
        }

        [Fact]
        public void CYDAVIKCoroutine_GivesItsValueAfterTheWait()
        {
            var behaviour = new GameObject("Behaviour").AddComponent<CYDAVIKBehaviour>();
            var routine = behaviour.CYDAVIKStartCoroutine<int>(Answer());

            // After 49 frames the one-second wait has not ended; the 50th frame ends it and
            // publishes 42.
            Engine.RunFrames(49);
            Assert.True(routine.isRunning);
            Assert.Equal(0, routine.Value);
            Engine.RunFrames(1);
            Assert.Equal(42, routine.Value);
        }

        [Fact]
        public void RolloverButton_HoldFiresHalfASecondAfterThePressAndReplacesTheClick()
        {
            // The button class is internal to the scripts.
            var button = (MonoBehaviour)new GameObject("Button").AddComponent(typeof(CYDAVIKBehaviour).Assembly.GetType("RolloverButton"));
            // The counters are captured by lambdas, and Delegate turns each lambda into the
            // button's nested delegate type that the public fields require.
            int clicks = 0, holds = 0;
            var type = button.GetType();
            type.GetField("OnButtonClicked").SetValue(button, Delegate(type, () => clicks++));
            type.GetField("OnTapAndHold").SetValue(button, Delegate(type, () => holds++));
            var data = new UnityEngine.EventSystems.PointerEventData(null);

            ((UnityEngine.EventSystems.IPointerDownHandler)button).OnPointerDown(data);
            // At 20 ms a frame, the hold fires on the 25th frame, half a second after the press.
            // The release that follows raises no click.
            Engine.RunFrames(24);
            Assert.Equal(0, holds);
            Engine.RunFrames(1);
            Assert.Equal(1, holds);
            ((UnityEngine.EventSystems.IPointerUpHandler)button).OnPointerUp(data);
            Assert.Equal(0, clicks);

            ((UnityEngine.EventSystems.IPointerDownHandler)button).OnPointerDown(data);
            // A 100 ms press followed by a release counts as a click. The 30 extra frames show
            // that no late hold fires afterwards.
            Engine.RunFrames(5);
            ((UnityEngine.EventSystems.IPointerUpHandler)button).OnPointerUp(data);
            Engine.RunFrames(30);
            Assert.Equal(1, clicks);
            Assert.Equal(1, holds);
        }

        /// <summary>
        /// An Action cannot be stored in a field of another delegate type, so a new delegate of the
        /// nested type is bound to the same target and method.
        /// </summary>
        static System.Delegate Delegate(System.Type button, System.Action action)
        {
            return System.Delegate.CreateDelegate(button.GetNestedType("ButtonPressedDelegate"), action.Target, action.Method);
        }

        /// <summary>
        /// An empty component with no instance in the scene, so the singleton has to create one.
        /// </summary>
        public class Registry : MonoBehaviour { }

        [Fact]
        public void CYDAVIKMonoSingleton_UsesTheSceneObjectOrMakesAPersistentOne()
        {
            var made = CYDAVIKMonoSingleton<Registry>.instance;
            Assert.Equal("(Singleton) " + typeof(Registry), made.name);
            // After another level loads, the made object still exists and is still the instance
            // that is returned.
            Application.LoadLevel("Other");
            Engine.Step();
            Assert.True(made != null);
            Assert.Same(made, CYDAVIKMonoSingleton<Registry>.instance);
        }
    }
}
