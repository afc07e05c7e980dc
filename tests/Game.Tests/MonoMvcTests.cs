using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MonoMvcTests : SceneTest
    {
        /// <summary>The scene's controller, as a scene would hold one, noting what reaches it.</summary>
        public class RecordingController : SceneController
        {
            public readonly List<OutputCommand> received = new List<OutputCommand>();
            public override float HandleOC(StartActivityOC command) { received.Add(command); return 0; }
            public override float HandleOC(EndActivityOC command) { received.Add(command); return 0; }
        }

        [Fact]
        public void J08_MonoMVC_RunsInputOnModelAndPlaysOutputsOnListeners()
        {
            var idleObject = new GameObject("Idle");
            idleObject.SetActive(false);
            var idle = idleObject.AddComponent<RecordingController>();
            var scene = new GameObject("Scene");
            scene.AddComponent<View>();
            var controller = scene.AddComponent<RecordingController>();
            Facade.instance.SetNewModel(null);
            Engine.Step();

            Assert.Same(controller, Facade.instance.currentController);
            var document = Facade.instance.CurrentModel.activeDocument;
            Assert.NotNull(document);

            Facade.instance.Run(new StartActivityIC());
            Facade.instance.Run(new EndActivityIC());

            Assert.Equal(2, controller.received.Count);
            Assert.Same(document, ((StartActivityOC)controller.received[0]).document);
            Assert.IsType<EndActivityOC>(controller.received[1]);
            Assert.Equal(CommandState.EXECUTED, controller.received[1].state);
            Assert.Empty(idle.received);

            // The second pipeline keeps a model of its own.
            MonoFacade.Create();
            MonoFacade.instance.CurrentModel = new Model();
            MonoFacade.instance.EvaluateInputCommand(new CreateNewDocumentIC());
            Assert.NotSame(Facade.instance.CurrentModel, MonoFacade.instance.CurrentModel);
            Assert.Same(document, Facade.instance.CurrentModel.activeDocument);
        }

        [Fact]
        public void SceneController_KeepsAModelSetBeforeStart()
        {
            var model = new Model();
            Facade.instance.SetNewModel(model);
            new GameObject("Scene").AddComponent<SceneController>();
            Engine.Step();
            Assert.Same(model, Facade.instance.CurrentModel);
            Assert.NotNull(model.activeDocument);
        }

        [Fact]
        public void ActivitySceneInfo_MapsUrlAndTypeToSceneAndDocument()
        {
            var info = ActivitySceneInfoContainer.GetActivitySceneInfoByUrlAndType("http://x/?doc=42", "navigation");
            Assert.Equal("doc_42", info.documentName);
            Assert.Equal("DotToDotDrawingExampleScene", info.sceneName);
            Assert.Null(ActivitySceneInfoContainer.GetSceneNameByType("unknown"));
            Assert.Equal("PaintByExampleScene", ActivitySceneInfoContainer.GetSceneNameByType("paintby"));
        }
    }
}
