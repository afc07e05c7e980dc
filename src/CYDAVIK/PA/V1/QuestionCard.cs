/*
 * Brings together the MonoMVC document and model for question cards, the records of what a user
 * answered, the JSON shapes used to send answers, and a family of QuestionCard types that score a
 * UserAnswer. QuestionCardModel starts a session by running ShowQuestionCardFromAPIIC on itself.
 * The base QuestionCard scores a card by matching each AnswerVariant child against the user's
 * answers by id. The single-answer subclasses instead compare one bool, number or word.
 * UserAnswerObj gathers answer entries for an assessment instance and serializes them, with the
 * instance id, as JSON arrays.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine.UI;
using System;
using CYDAVIK.Core.V1.Forms;
using CYDAVIK.Core.V1.WebServices;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace CYDAVIK.PA.V1
{
    /// <summary>
    /// Holds the state of a run of cards: counters, the current card received from the API, and
    /// whether it is the last card.
    /// </summary>
    public class QuestionCardDocument : Document
    {
        public float maxTimePerQuestion { get;set;}
        [NoSerialization]
        public int selectedCardId { get; set; }
        [NoSerialization]
        public int correctAnswerNumber { get; set; }
        public int incorrectAnswerNumber { get; set; }
        [NoSerialization]
        public int passedCardNumber { get; set; }
        public QuestionCard currentCardFromAPI { get; set; }
        public bool isThisLastCard { get; set; }
        /// <summary>
        /// Both test factories return a new document with all members at their defaults; their
        /// bodies are identical.
        /// </summary>
        public static Document Test_CreateInstanceWithOutSerialization()
        {
            QuestionCardDocument doc = new QuestionCardDocument();
            return doc;
        }
        public static Document Test_CreateEmptyQuestionCardDocument()
        {
            QuestionCardDocument doc = new QuestionCardDocument();
            return doc;
        }
    }
    public class QuestionCardModel : Model
    {
        /// <summary>
        /// Gives the model a fresh, empty QuestionCardDocument as its active document.
        /// </summary>
        public static QuestionCardModel Test_CreateInstanceWithOutSerialization()
        {
            return new QuestionCardModel() { activeDocument = QuestionCardDocument.Test_CreateInstanceWithOutSerialization() };
        }
        /// <summary>
        /// Returns null when the active document is not a QuestionCardDocument, because of the
        /// as-cast.
        /// </summary>
        public QuestionCardDocument GetQuestionCardDocument()
        {
            return this.activeDocument as QuestionCardDocument;
        }
        /// <summary>
        /// The only start command comes from invoking ShowQuestionCardFromAPIIC, built with an
        /// empty string and false, on this model.
        /// </summary>
        public override List<OutputCommand> GetStartDocumentCommands()
        {
            List<OutputCommand> list = new List<OutputCommand>();
            list.AddRange(new ShowQuestionCardFromAPIIC(string.Empty, false).Invoke(this));
            return list;
        }
    }

    /// <summary>
    /// Records one answer to one question. The scoring methods below each read a single field:
    /// boolUserInput, intUserInput or stringUserInput, depending on the card type.
    /// </summary>
    public class UserAnswer:SerializableObject
    {
        public bool isSelected { get; set; }// for show in editor

        public string stringUserInput { get; set; }
        public int intUserInput { get; set; }
        public bool boolUserInput { get; set; }

        public bool isNoResponse { get; set; }

        public int questionID { get; set; }
    }

    public class UserAnswerContainer : SerializableContainer<UserAnswer>
    {

    }

    /// <summary>
    /// JSON shape carrying only "question_id" and "type"; a null id serializes as null.
    /// </summary>
    public class answerSimpleObj
    {
        [JsonProperty("question_id")]
        public int? m_questionID { get; set; }
        [JsonProperty("type")]
        public string m_type { get; set; } //this is REQUIRED by Learning Mobile - we need this in case the answer is a Tray (coloured blocks, etc.)
    }

    /// <summary>
    /// m_response is typed as object, so any value passed in (text, number, list) is serialized as
    /// it is.
    /// </summary>
    public class answerObj:answerSimpleObj
    {
        [JsonProperty("question_id")]
        public int? m_questionID { get; set; }
        [JsonProperty("answer_id")]
        public int? m_answerID { get; set; }
        [JsonProperty("answer_response")]
        public object m_response { get; set; }
        [JsonProperty("type")]
        public string m_type { get; set; } //this is REQUIRED by Learning Mobile - we need this in case the answer is a Tray (coloured blocks, etc.)
    }

    /// <summary>
    /// Collects the answers to send for one assessment instance. The Get* methods return JSON text
    /// built with Json.NET's default settings.
    /// </summary>
    public class UserAnswerObj
    {
        public int m_instanceID;//The assessment instance ID
        public List<answerObj> m_answers = new List<answerObj>();
        public List<answerSimpleObj> m_simpleAnswers = new List<answerSimpleObj>();

        /// <summary>
        /// Adds an answer object carrying only the question id; the other fields stay null.
        /// </summary>
        public void AddAnswerObject(int questionID)
        {
            m_answers.Add(new answerObj() { m_questionID = questionID });
        }
        /// <summary>
        /// Every argument is optional. An omitted one stays null in the entry, and default
        /// serialization writes it as null.
        /// </summary>
        public void AddAnswerObject(int? questionID = null, int? answerID = null, object value = null, string type = null)
        {
            answerObj aObj   = new answerObj();
            aObj.m_questionID = questionID;
            aObj.m_answerID = answerID;
            aObj.m_response = value;
            aObj.m_type = type;

            m_answers.Add(aObj);
        }

        /// <summary>
        /// Joins both serialized pieces into one readable line, for example "Instance ID: 12
        /// Answers: [...]".
        /// </summary>
        public string ToString()
        {
            return "Instance ID: " + GetInstanceID() + "   Answers: " + GetSerializedAnswers() ;
        }

        public string GetInstanceID()
        {
            // An int serializes to its digits, so 12 gives "12".
            return JsonConvert.SerializeObject(m_instanceID);
        }

        public string GetSerializedAnswers()
        {
            string answers = "";

            if (m_answers != null)
            {
                answers = JsonConvert.SerializeObject(m_answers);
            }
            else
            {
                answers = JsonConvert.SerializeObject(m_answers);
            }
            return answers;
        }

        /// <summary>
        /// Builds a two-element JSON array: the instance id first, then the answer list.
        /// </summary>
        public string GetFullAnswerData()
        {
            return JsonConvert.SerializeObject(new object[] { m_instanceID, m_answers });
        }

        /// <summary>
        /// Has the same two-element shape as GetFullAnswerData, but its second element comes from
        /// m_simpleAnswers.
        /// </summary>
        public string GetSimpleAnswerData()
        {
            return JsonConvert.SerializeObject(new object[] { m_instanceID, m_simpleAnswers });
        }
    }

    /// <summary>
    /// A card is a container of AnswerVariant children. The constructor fills only the core fields;
    /// secondaryText, numberOfNextCardWichBeSkippedWhenNoResponse and intValueForSliderExample keep
    /// their defaults until set.
    /// </summary>
    public class QuestionCard : SerializableContainer<AnswerVariant> //eventuly answer they just different type of card
    {
        public QuestionCard() { }
        public QuestionCard(
                int id,
                int protoId,
                string sound,
                string text = null,
                Texture2D image = null,
                bool isNoRsponseHided = false,
                bool isMultiChioseAllowed = false,
                bool isInstruction = false)
        {
            this.id = id;
            this.protoId = protoId;

            this.sound = sound;

            this.text = text;
            this.image = image;
            this.isNoRsponseHided = isNoRsponseHided;
            this.isMultiChioseAllowed = isMultiChioseAllowed;
            this.isInstruction = isInstruction;
        }

        public string text { get; set; }
        public string secondaryText { get; set; }

        [AlternativeFormObjectName("imageAlternativeName")] // to editor
        public Texture2D image { get; set; }

        public string sound { get; set; }
        public bool isNoRsponseHided { get; set; }
        public bool isMultiChioseAllowed { get; set; }
        public bool isInstruction { get; set; }
        public int numberOfNextCardWichBeSkippedWhenNoResponse { get; set; }

        public int intValueForSliderExample { get; set; }

        /// <summary>
        /// Runs its checks in order, and the first failing one returns false: no-response, null
        /// container, empty container, then a count mismatch. After that, every child variant must
        /// be marked correctly. Example: variants A (correct) and B (incorrect) with user entries
        /// A=true, B=false score true; B=true scores false.
        /// </summary>
        public virtual bool IsCorrectAnswer(UserAnswer userAnswer, UserAnswerContainer userAnswerContainer)
        {
            if (userAnswer.isNoResponse)
            {
                return false;
            }

            if (userAnswerContainer == null)
            {
                Debug.LogError("Input card data error, answer container expected");
                return false;
            }
            if (userAnswerContainer.count == 0)
            {
                Debug.LogError("selectedAnswerIds == null may be you need override IsThisVariantWasMarkedCorrect or add answer to question, questioncard type = " + this.GetType().Name + " id="+ id);
                return false;
            }
            if (this.count != userAnswerContainer.count)
            {
                Debug.LogError("Input card data error");
                return false;
            }
            if (this.count == 0)
            {
                Debug.LogError("no variant in base question"); 
                return false;
            }
            foreach (var ch in this.children.Values)
            {
                if (!IsThisVariantWasMarkedCorrectly(ch as AnswerVariant, userAnswerContainer)) return false;
            }
            return true;
        }
        /// <summary>
        /// Finds the user entry with the variant's id and returns at that first match. The variant
        /// counts as right when the entry's boolUserInput equals the variant's isCorrect. If no id
        /// matches, it logs an error and returns false.
        /// </summary>
        public virtual bool IsThisVariantWasMarkedCorrectly(AnswerVariant answerVariant, UserAnswerContainer userAnswerContainer)
        {
            foreach (var key in userAnswerContainer.children.Values)
            {
                var userVariant = key as UserAnswer;
                if (answerVariant.id == key.id)
                {
                    return answerVariant.isCorrect == userVariant.boolUserInput;
                }
            }
            Debug.LogError("Unexpected: answerVariant has id that it not fount in userAnswerContainer, questioncard type = " + this.GetType().Name + " id=" + id);
            return false;
        }
    }

    /// <summary>
    /// The base single image is passed as null; this card keeps its pictures in the images list
    /// instead.
    /// </summary>
    public class QuestionCardImageInRow : QuestionCard
    {
        public QuestionCardImageInRow() { }
        public QuestionCardImageInRow(
                int id,
                int protoId,
                string sound,
                string text,
                List<Texture2D> images,
                bool isNoRsponseHided = false,
                bool isMultiChioseAllowed = false,
                bool isInstruction = false)
            : base(id,
                    protoId,
                    sound,
                    text,
                    null,
                    isNoRsponseHided,
                    isMultiChioseAllowed,
                    isInstruction)
        {
            this.images = images;
        }
        public List<Texture2D> images { get; set; }
    }

    /// <summary>
    /// Its options are whole QuestionCards. The constructor only stores the list.
    /// </summary>
    public class QuestionCardMultiQuestionContainer : QuestionCard
    {
        public QuestionCardMultiQuestionContainer() { }
        public QuestionCardMultiQuestionContainer(
                int id,
                int protoId,
                string sound,
                string text,
                Texture2D image,
                List<QuestionCard> optionsContainer,
                bool isNoRsponseHided = false,
                bool isMultiChioseAllowed = false,
                bool isInstruction = false)
            : base(id,
                    protoId,
                    sound,
                    text,
                    image,
                    isNoRsponseHided,
                    isMultiChioseAllowed,
                    isInstruction)
        {
            this.optionsContainer = optionsContainer;
        }
        public List<QuestionCard> optionsContainer { get; set; }

        /// <summary>
        /// Copies each stored option into the card's children through AddToChildren. A null
        /// optionsContainer throws in the foreach.
        /// </summary>
        public void AddChildIntoContainer()
        {
            foreach (var o in optionsContainer) { this.AddToChildren(o); }
        }

    }

    /// <summary>
    /// The constructor fixes the three display flags to false.
    /// </summary>
    public class QuestionCardOneBoolAnswer : QuestionCard
    {
        public QuestionCardOneBoolAnswer() { }
        public QuestionCardOneBoolAnswer(
                int id,
                int protoId,
                string sound,
                string text,
                Texture2D image,
                bool correctBoolValue)
            : base(id,
                    protoId,
                    sound,
                    text,
                    image,
                    false,
                    false,
                    false)
        {
            this.correctBoolValue = correctBoolValue;
        }

        public bool correctBoolValue { get; set; }

        /// <summary>
        /// Ignores the container. The answer is correct when it is not a no-response and
        /// boolUserInput equals correctBoolValue.
        /// </summary>
        override public bool IsCorrectAnswer(UserAnswer userAnswer, UserAnswerContainer cont)
        {
            if (userAnswer.isNoResponse)
            {
                return false;
            }
            return userAnswer.boolUserInput == this.correctBoolValue;
        }

    }

    public class QuestionCardOneNumberAnswer : QuestionCard
    {
        public QuestionCardOneNumberAnswer() { }
        public QuestionCardOneNumberAnswer(
                int id,
                int protoId,
                string sound,
                string text,
                Texture2D image,
                int correctNumber,
                bool isNoRsponseHided = false,
                bool isMultiChioseAllowed = false,
                bool isInstruction = false)
            :base(id,
                    protoId,
                    sound,
                    text,
                    image,
                    isNoRsponseHided,
                    isMultiChioseAllowed,
                    isInstruction)
        {
            this.correctNumber = correctNumber;
        }

        public int correctNumber { get; set; }

        /// <summary>
        /// Compares one number exactly. With correctNumber 7, an input of 7 scores true, unless the
        /// answer is marked no-response, which scores false even with 7.
        /// </summary>
        override public bool IsCorrectAnswer(UserAnswer userAnswer, UserAnswerContainer cont)
        {
            if (userAnswer.isNoResponse)
            {
                return false;
            }
            return userAnswer.intUserInput == this.correctNumber;
        }
    }

    public class QuestionCardOneWordAnswer : QuestionCard
    {
        public QuestionCardOneWordAnswer() { }
        public QuestionCardOneWordAnswer(
                int id,
                int protoId,
                string sound,
                string text,
                Texture2D image,
                string correctWord)
            : base(id,
                    protoId,
                    sound,
                    text,
                    image,
                    false,
                    false,
                    false)
        {
            this.correctWord = correctWord;
        }

        public string correctWord { get; set; }
        public string userWord { get; set; }
        public AnswerVariant stringUserInput { get; set; }

        /// <summary>
        /// string.Equals(string) compares ordinally and is case-sensitive, so "Cat" does not match
        /// "cat". A null stringUserInput throws before the comparison.
        /// </summary>
        override public bool IsCorrectAnswer(UserAnswer userAnswer, UserAnswerContainer cont)
        {
            if (userAnswer.isNoResponse)
            {
                return false;
            }
            return userAnswer.stringUserInput.Equals(this.correctWord);
        }
    }

    /// <summary>
    /// Stores AnswerVariant options. AddChildIntoContainer moves them into the children that the
    /// inherited IsCorrectAnswer walks.
    /// </summary>
    public class QuestionCardOptionsContainer : QuestionCard
    {
        public QuestionCardOptionsContainer() { }
        public QuestionCardOptionsContainer(
                int id,
                int protoId,
                string sound,
                string text,
                Texture2D image,
                List<AnswerVariant> optionsContainer,
                bool isNoRsponseHided = false,
                bool isMultiChioseAllowed = false,
                bool isInstruction = false)
            : base(id,
                    protoId,
                    sound,
                    text,
                    image,
                    isNoRsponseHided,
                    isMultiChioseAllowed,
                    isInstruction)
        {
            this.optionsContainer = optionsContainer;

        }
        public List<AnswerVariant> optionsContainer { get; set; }

        public void AddChildIntoContainer()
        {
            foreach (var o in optionsContainer) { this.AddToChildren(o); }
        }

    }

    /// <summary>
    /// Keeps its options in their own list. Scoring is the inherited version, which reads the
    /// card's children.
    /// </summary>
    public class QuestionCardSingleImageMultiAnswerVertical : QuestionCard
    {
        public QuestionCardSingleImageMultiAnswerVertical() { }
        public QuestionCardSingleImageMultiAnswerVertical(
                int id,
                int protoId,
                string sound,
                string text,
                Texture2D image,
                List<AnswerVariant> options,
                bool isNoRsponseHided = false,
                bool isMultiChioseAllowed = false,
                bool isInstruction = false)
            : base(id,
                    protoId,
                    sound,
                    text,
                    image,
                    isNoRsponseHided,
                    isMultiChioseAllowed,
                    isInstruction)
        {
            this.options = options;

        }
        public List<AnswerVariant> options { get; set; }
    }
}
