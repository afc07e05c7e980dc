/*
 * Tests the form framework by driving it from test code. Playing a ShowTableOC through the facade
 * makes the TableViewBuilder build a table from prototypes, with rows spread between two markers.
 * Rows select one at a time, and a second table replaces the first. The slider strategy places
 * children between markers along x. A test-made BindedObject gets each kind of handler, and its
 * click, toggle, field and drop events are checked in order; model values are copied into child
 * widgets and back. A table whose prototype id is not in the factory is logged and builds nothing.
 */
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.V1.Forms;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.QuestionCardFormExample;
using CYDAVIK.Core.V1.TableFromsExamples;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class FormsTests : SceneTest
    {
        /// <summary>A view of the test's own, with a handler of each kind.</summary>
        public class FormView : BindedObject
        {
            public readonly List<string> Calls = new List<string>();
            public void __binded_handler_button_Ok() { Calls.Add("Ok"); }
            [BindedHandlerForButton("Item")] public void ItemPressed() { Calls.Add("Item"); }
            public void __binded_handler_toggle_Agree(bool on) { Calls.Add("Agree " + on); }
            public void __binded_handler_field_Name(string text) { Calls.Add("Name " + text); }
            /// <summary>
            /// Records the dropped item's name, so "Slot Card" proves that the object begun in the
            /// drag reached this slot.
            /// </summary>
            public void __binded_handler_drop_Slot(bool dropped, Transform item) { Calls.Add("Slot " + item.name); }
        }

        /// <summary>
        /// The property names match the child objects "title", "agree" and "age" that the binding
        /// test creates. The test relies on that match when it copies values both ways.
        /// </summary>
        public class Person : SerializableObject
        {
            public string title { get; set; }
            public bool agree { get; set; }
            public int age { get; set; }
        }

        /// <summary>
        /// SetParent with false keeps the new object's identity local transform, so it starts at
        /// the parent's origin until the caller sets localPosition. Components are added in the
        /// order given; the row prototype's image gets its Image before its Button.
        /// </summary>
        static GameObject Child(Transform parent, string name, params System.Type[] components)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            foreach (var c in components) go.AddComponent(c);
            return go;
        }

        /// <summary>
        /// Row ids run from 0 in argument order. The table name "Scores" appears in the builder's
        /// child name "table_&lt;id&gt;_Scores" that the first test looks up.
        /// </summary>
        static Table NewTable(int protoId, params string[] rows)
        {
            var table = new Table { protoId = protoId, name = "Scores" };
            for (int i = 0; i < rows.Length; i++) table.Add(new Row { id = i, text = rows[i] });
            return table;
        }

        /// <summary>
        /// The table prototype has id 1, matching NewTable(1, ...), and holds a name Text and the
        /// two markers answer_first at y 0 and answer_last at y -200. The row prototype has id -1
        /// and holds the row text and an image with a Button used for selection. A table with
        /// protoId 5 finds no prototype here.
        /// </summary>
        static TableViewBuilder TableScene()
        {
            var protos = new GameObject("Protos").AddComponent<ProtoViewFactory>();
            var tableProto = Child(protos.transform, "TableProto", typeof(ProtoView));
            tableProto.GetComponent<ProtoView>().id = 1;
            Child(tableProto.transform, "name", typeof(Text));
            Child(tableProto.transform, "answer_first").transform.localPosition = new Vector3(0, 0, 0);
            Child(tableProto.transform, "answer_last").transform.localPosition = new Vector3(0, -200, 0);
            var rowProto = Child(protos.transform, "RowProto", typeof(ProtoView));
            rowProto.GetComponent<ProtoView>().id = -1;
            Child(rowProto.transform, "text", typeof(Text));
            Child(rowProto.transform, "image", typeof(Image), typeof(Button));
            return new GameObject("TableBuilder").AddComponent<TableViewBuilder>();
        }

        /// <summary>
        /// Calls the Button's click handler directly with event data that has no event system, so
        /// no EventSystem object is needed in the scene.
        /// </summary>
        static void Click(Component c) { c.GetComponent<Button>().OnPointerClick(new PointerEventData(null)); }

        [Fact]
        public void J53_FormExamples_TableQuestionCardAndSliderStrategy()
        {
            var builder = TableScene();
            var table = NewTable(1, "a", "b", "c");
            Facade.instance.PlayCallBackOutputCommand(new List<OutputCommand> { new ShowTableOC(table) });

            // The builder names each table object from its id and name and parents it under
            // itself.
            var tableObject = builder.transform.Find("table_" + table.id + "_Scores");
            Assert.Equal("Scores", tableObject.Find("name").GetComponent<Text>().text);
            var rows = builder.currectAnswers;
            Assert.Equal(new[] { "a", "b", "c" }, rows.Select(r => r.text.text).ToArray());
            // Three rows between markers at 0 and -200 use a step of -200 / (3 - 1) = -100, which
            // gives y values 0, -100 and -200.
            Assert.Equal(new[] { 0f, -100f, -200f }, rows.Select(r => r.transform.localPosition.y).ToArray());

            // Single choice: a row's image button selects it and clears the others.
            Click(rows[1].image);
            // Clicking row 1 and then row 2 leaves only row 2 selected, and the selected row's
            // text turns red.
            Click(rows[2].image);
            Assert.Equal(new[] { false, false, true }, rows.Select(r => r.isSelected).ToArray());
            Assert.Equal(Color.red, rows[2].text.color);

            // A new table replaces the old one.
            Facade.instance.PlayCallBackOutputCommand(new List<OutputCommand> { new ShowTableOC(NewTable(1, "x")) });
            // Unity's Destroy takes effect at the end of a frame, so the old table is only gone
            // from the builder's children after a step.
            Engine.Step();
            Assert.Single(builder.transform.Cast<Transform>());
            Assert.Single(builder.currectAnswers);

            // The question-card example's submit command runs on the model.
            Assert.Empty(Facade.instance.EvaluateInputCommand(new PressSubmitButtonInQuestionCardIC()));

            // The slider strategy spreads one bound child per model child between the markers.
            var parent = new GameObject("Card").AddComponent<FormView>();
            var scroll = Child(parent.transform, "Scroll", typeof(ScrollRect));
            Child(scroll.transform, "answer_first").transform.localPosition = new Vector3(0, 0, 0);
            Child(scroll.transform, "answer_last").transform.localPosition = new Vector3(300, 0, 0);
            var prefab = Engine.CreatePrefab("Answer");
            Child(prefab.transform, "text", typeof(Text));
            new SliderFormChildStartegy().CreateAndAdjustChild(NewTable(1, "left", "middle", "right"), parent, prefab, typeof(TableRowView));
            // GetComponentsInChildren returns objects in hierarchy order, so the arrays follow the
            // row order.
            var placed = scroll.GetComponentsInChildren<TableRowView>();
            Assert.Equal(new[] { "left", "middle", "right" }, placed.Select(r => r.text.text).ToArray());
            Assert.Equal(new[] { 0f, 150f, 300f }, placed.Select(r => r.transform.localPosition.x).ToArray());
        }

        [Fact]
        public void BindedObject_CallsHandlersAndCarriesValuesBothWays()
        {
            var view = new GameObject("Form").AddComponent<FormView>();
            var ok = Child(view.transform, "Ok", typeof(Button));
            // "Item(Clone)" is nested under List and matched by the attribute handler for "Item".
            // "Unknown" has no handler, and clicking it must add nothing to Calls.
            var item = Child(Child(view.transform, "List").transform, "Item(Clone)", typeof(Button));
            var other = Child(view.transform, "Unknown", typeof(Button));
            var agree = Child(view.transform, "Agree", typeof(Toggle));
            var name = Child(view.transform, "Name", typeof(InputField));
            var slot = Child(view.transform, "Slot", typeof(DroppableItem));
            // The second subscribe call adds no second listener, as the single "Ok" in Calls
            // shows.
            view.SubcribeButons();
            view.SubcribeButons();
            view.SubcribeToggles();
            view.SubcribeFields();
            view.SubcribeDragDrop();

            Click(ok.transform);
            Click(item.transform);
            Click(other.transform);
            // Setting isOn and setting text raise the widgets' value-changed events, which reach
            // the toggle and field handlers.
            agree.GetComponent<Toggle>().isOn = true;
            name.GetComponent<InputField>().text = "Ann";
            var dragged = new GameObject("Card");
            // The event data names no dragged object, so the drop depends on the OnBeginDrag call
            // just before it. The parent assertion shows that the dropped item is moved under the
            // slot.
            dragged.AddComponent<DraggableItem>().OnBeginDrag(new PointerEventData(null));
            slot.GetComponent<DroppableItem>().OnDrop(new PointerEventData(null));
            Assert.Equal(new[] { "Ok", "Item", "Agree True", "Name Ann", "Slot Card" }, view.Calls);
            Assert.Equal(slot.transform, dragged.transform.parent);

            // A full slot takes nothing more.
            new GameObject("Second").AddComponent<DraggableItem>().OnBeginDrag(new PointerEventData(null));
            // The slot already holds one item, so this drop neither calls the handler nor adds a
            // sixth entry.
            slot.GetComponent<DroppableItem>().OnDrop(new PointerEventData(null));
            Assert.Equal(5, view.Calls.Count);

            // Values into the view and back.
            var title = Child(view.transform, "title", typeof(Text));
            var age = Child(view.transform, "age", typeof(InputField));
            Child(view.transform, "agree", typeof(Toggle));
            view.InitViewByModelObject(new Person { title = "Dr", agree = true, age = 7 });
            Assert.Equal("Dr", title.GetComponent<Text>().text);
            Assert.Equal("7", age.GetComponent<InputField>().text);
            age.GetComponent<InputField>().text = "8";
            var back = new Person();
            // Reading back takes title from the Text, agree from the Toggle, and age parsed from
            // the edited field text "8".
            view.InitModelByViewObject(back, null, false);
            Assert.Equal("Dr", back.title);
            Assert.True(back.agree);
            Assert.Equal(8, back.age);
        }

        [Fact]
        public void TableViewBuilder_LogsAPrototypeNotInTheFactory()
        {
            // No prototype has id 5, so the builder logs the id and adds no child.
            var builder = TableScene();
            Facade.instance.PlayCallBackOutputCommand(new List<OutputCommand> { new ShowTableOC(NewTable(5, "a")) });
            Assert.Contains(Engine.Log, l => l.Contains("proto not found protoId=5"));
            Assert.Empty(builder.transform.Cast<Transform>());
        }
    }
}
