/*
 * Builds a table and its answer rows whenever a ShowTableOC arrives. Each command first destroys
 * the previous table and rows. It then instantiates the table prototype for the card's protoId
 * under this builder and finds the "answer_first" and "answer_last" marker children. Next it
 * attaches a bound TableView. Then, if the card's count is non-zero, it instantiates one row per
 * child from the prototype with the negated id. Rows are spaced evenly between the two markers.
 * The static instance, set in Awake, and currectAnswers are read by TableRowView to handle
 * single-choice clicks, so clearing must come before building.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    public class TableViewBuilder : ViewBuilder, IMonoListener<ShowTableOC>
    {
        /// <summary>
        /// Set in Awake; the last builder to wake is the one TableRowView talks to.
        /// </summary>
        static TableViewBuilder m_instance;
        private void Awake()
        {
            m_instance = this;
        }
        public static TableViewBuilder instance
        {
            get
            {
                return m_instance;
            }
        }


        [SerializeField]
        protected TableController m_tableController;

        private GameObject m_currentTable;
        /// <summary>
        /// Marker transforms of the current table; rows are placed between them, and they are reset
        /// to null whenever the table is cleared.
        /// </summary>
        Transform m_currentFirstRow;
        Transform m_currentLastRow;

        public bool isMultiChioseAllowed { get; set; }

        public TableView tableView { get; set;}

        /// <summary>
        /// Null until the first HandleOC; each command replaces it with a fresh list that
        /// BuildAnswer fills.
        /// </summary>
        public List<TableRowView> currectAnswers { get; set;}

        /// <summary>
        /// Always returns 0. Answer rows are built only when a table exists and the card's count is
        /// non-zero.
        /// </summary>
        public float HandleOC(ShowTableOC command)
        {
            Table questionCard = command.questionCard;
            ClearPrevQuestion();
            ClearAllAnswerView();
            BuildOnlyCard(questionCard);

            if (m_currentTable != null&& questionCard.count!=0) BuildAnswer(questionCard);
            return 0;
        }

        /// <summary>
        /// The markers are cleared so that DetectAnswerPosition cannot use transforms belonging to
        /// the destroyed table.
        /// </summary>
        private void ClearPrevQuestion()
        {
            if (m_currentTable != null)
            {
                Destroy(m_currentTable);
            }
            m_currentFirstRow=null;
            m_currentLastRow=null;
        }

        /// <summary>
        /// On the first call the list is null, so only the new empty list is created.
        /// </summary>
        private void ClearAllAnswerView()
        {
            if (currectAnswers != null)
            {
                foreach (TableRowView row in currectAnswers)
                {
                    Destroy(row.gameObject);
                }
            }

            currectAnswers = new List<TableRowView>();
        }


        /// <summary>
        /// The index comes from the row's id in BuildAnswer, so id 0 lands on the first marker and
        /// id count-1 on the last. When either marker is missing, the result is Vector3.zero. When
        /// the count is 1 or less, the result is half the vector from the first marker to the last,
        /// e.g. first (0,0,0) and last (0,-300,0) give (0,-150,0).
        /// </summary>
        private Vector3 DetectAnswerPosition(int answerIndex, int answerCount)
        {
            if (m_currentFirstRow == null)
            {
                Debug.LogError("You try detect answer postion but marker object not found in card markerNane = 'answer_fist'");
                return Vector3.zero;
            }

            if (m_currentLastRow == null)
            {
                Debug.LogError("You try detect answer postion but marker object not found in card markerNane = 'answer_last'");
                return Vector3.zero;
            }

            if (answerCount <= 1)
            {

                Debug.LogError("Only One Answer in question card");
                return (m_currentLastRow.localPosition-m_currentFirstRow.localPosition)/2;
            }



            Vector3 m_currentAnswerCell;

            // Linear interpolation, e.g. first (0,0,0), last (0,-300,0) and count 4 give a step of
            // (0,-100,0), so index 2 lands at (0,-200,0).
            m_currentAnswerCell = m_currentFirstRow.localPosition + (float)answerIndex * ((m_currentLastRow.localPosition - m_currentFirstRow.localPosition) / (answerCount - 1));


            return m_currentAnswerCell;
        }

        /// <summary>
        /// When the prototype is missing, this logs and returns null without building anything.
        /// Otherwise the copy is parented under this builder at zero local position and unit scale.
        /// Missing markers are only logged, and only when the card has children; rows would then be
        /// placed at Vector3.zero.
        /// </summary>
        private GameObject BuildOnlyCard(Table card)
        {
            ProtoView proto = ProtoViewFactory.instance.GetProtoById(card.protoId);
            if (proto == null) {
                Debug.LogError("try buil QuestionCard but proto not found protoId=" + card.protoId);
                return null;
            }
            m_currentTable = Instantiate(proto.gameObject) as GameObject;
            m_currentTable.name = "table_" +card.id +"_" + card.name ;
            m_currentTable.transform.SetParent(this.transform);
            m_currentTable.transform.localPosition = Vector3.zero;
            m_currentTable.transform.localScale = Vector3.one;

            m_currentFirstRow = m_currentTable.transform.FindInTwoLevelChild("answer_first");
            m_currentLastRow = m_currentTable.transform.FindInTwoLevelChild("answer_last");

            if (card.children.Count > 0) { // if it need children table marker
                if (m_currentFirstRow == null || m_currentLastRow == null)
                {
                    Debug.LogError("Card has answer variant but not fined answer but m_currentFirstAnswer==null|| m_currentLastAnswer==nul ");
                }
            }
    

            tableView = m_currentTable.AddComponent<TableView>();
            tableView.InitViewByModelObject(card, null, true);

            return m_currentTable;
        }

        /// <summary>
        /// The row prototype is found under the negated table protoId, e.g. table prototype 5 uses
        /// row prototype -5. Each row is added to currectAnswers, parented to the table, positioned
        /// by its id, bound to its Row and named "answer_&lt;id&gt;".
        /// </summary>
        private void BuildAnswer(Table card)
        {
            ProtoView proto = ProtoViewFactory.instance.GetProtoById(-card.protoId);
            if (proto == null) {
                Debug.LogError("try buil answer in QuestionCard but proto answer  not found protoId="+ card.protoId) ;
                return;
            }
            foreach (Row answer in card.children.Values){
                
                GameObject answerContainer = Instantiate(proto.gameObject) as GameObject;

                TableRowView answerView=answerContainer.AddComponent<TableRowView>();
                currectAnswers.Add(answerView);

                answerContainer.transform.SetParent(m_currentTable.transform);
                answerContainer.transform.localPosition = DetectAnswerPosition(answer.id, card.count);
                answerView.InitViewByModelObject(answer, null, true);
                answerView.InitPropertyBySelfChildObject();
                answerView.SubcribeButons(null, null, true);

                answerContainer.name = "answer_" + answer.id;

            }
        }





    }
}
