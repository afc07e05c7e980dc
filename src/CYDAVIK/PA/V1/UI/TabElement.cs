using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
    [RequireComponent(typeof(Toggle))]
    public class TabElement : MonoBehaviour
    {
        #region Attributes

        /// <summary>
        /// Prefab name in resources folder
        /// </summary>
        private const string PREFAB_NAME = "TabElement";

        /// <summary>
        /// Container of Tab menu elements
        /// </summary>
        private const string CONTAINER_NAME = "TabElement";

        /// <summary>
        /// Transform name to set this in hierarchy
        /// </summary>
        public const string PARENT_TRANSFORM = "TabMenuBar";

        /// <summary>
        /// Element index
        /// </summary>
        private int m_id;

        /// <summary>
        /// Element label
        /// </summary>
        private string m_label;

        /// <summary>
        /// Button component in tab element
        /// </summary>
        [SerializeField]
        private Toggle m_button;

        private Color32 m_normalTextColor = new Color32(19, 95, 188, 255);

        private Color32 m_activeTextColor = new Color32(50, 50, 50, 255);

        /// <summary>
        /// Tab Normal color  F7F5F6FF
        /// </summary>
        private Color32 m_normalColor = new Color32(247, 245, 246, 255);

        /// <summary>
        /// Tab Active color  FFFFFFFF
        /// </summary>
        private Color32 m_activeColor = new Color32(255, 255, 255, 255);

        /// <summary>
        /// On button pressed event listener
        /// </summary>
        public event ButtonPressedDelegate OnButtonPressed;

        [SerializeField]
        private bool m_isOn;

        public delegate void ButtonPressedDelegate(int index);
        #endregion

        #region Properties
        /// <summary>
        /// Element index
        /// </summary>
        public int Id
        {
            get
            {
                return m_id;
            }

            set
            {
                m_id = value;
            }
        }

        //--Nome da aba, é usado para colocar o GameObject o nome da aba
        /// <summary>
        /// Element Label
        /// </summary>
        public string label
        {
            get
            {
                if (m_label == null)
                {
                    // Read lazily from the prefab's Text so a tab set up in the scene keeps its
                    // authored label.
                    m_label = m_button.GetComponentInChildren<Text>().text;
                }

                return m_label;                
            }

            set
            {
                m_label = value;
                // Without a Toggle reference only the stored label changes; the visible text and
                // the object name stay as they were.
                if (m_button != null)
                {
                    m_button.GetComponentInChildren<Text>().text = m_label;
                    transform.gameObject.name = m_label;
                }
            }
        }

        //para algo no script, como saber se a aba esta selecionada
        /// <summary>
        /// Get state
        /// </summary>
        public bool isOn
        {
            get
            {
                return m_isOn;
            }

            // Only recolours the tab; the Toggle itself is not switched, so setting this does not
            // move the group's selection.
            set
            {
                ChangeTabColor(value);
            }
        }

        public Toggle tabButton
        {
            get
            {
                return m_button;
            }
        }

        //Pode usar para mudar cor
        public Color normalColor
        {
            get
            {
                return m_normalColor;
            }
            set
            {
                m_normalColor = value;
                // Reapplies the colours at once so a tab that is already showing picks up the new
                // value.
                ChangeTabColor(isOn);
            }
        }

        //Pode usar para mudar cor
        public Color activeColor
        {
            get
            {
                return m_activeColor;
            }
            set
            {
                m_activeColor = value;
                ChangeTabColor(isOn);
            }
        }

        #endregion

        #region Methods
        //Criação de aba
        /// <summary>
        /// Method to create a tab button
        /// </summary>
        /// <param name="parent"> Parent container </param>
        /// <returns> TabElement </returns>
        public static TabElement Create(Transform parent)
        {
            //Local de criação (parent)
            GameObject tabObj = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;//Acesa o prefab por resources
            tabObj.name = PREFAB_NAME;
            tabObj.transform.SetParent(parent, false);

            TabElement tab = tabObj.transform.GetComponent<TabElement>();

            //If dont have a Tab component, add it
            if (tab == null)
            {
                // A prefab missing the component still yields a usable tab, though its Toggle is
                // resolved later in Initialize.
                tab = tabObj.AddComponent<TabElement>();
            }

            return tab;
        }


        public void Initialize(int index, string label, ToggleGroup group)
        {
            if (m_button == null)
            {
                // Falls back to the Toggle that RequireComponent guarantees on this object.
                m_button = (Toggle)gameObject.GetComponent<Toggle>();
            }

            //Add onclick action
            m_button.onValueChanged.AddListener(OnButtonClicked);
            m_button.group = group;

            Id = index;
            this.label = label;

            ChangeTabColor(m_isOn);
        }

        public void DisableTab()
        {
            // Both calls need a CanvasGroup on the tab object; without one GetComponent returns
            // null and these lines throw.
            GetComponent<CanvasGroup>().blocksRaycasts = false;
            GetComponent<CanvasGroup>().interactable = false;
        }

        public void EnableTab()
        {
            GetComponent<CanvasGroup>().blocksRaycasts = true;
            GetComponent<CanvasGroup>().interactable = true;
        }

        //--Posição da aba
        /// <summary>
        /// Method to set position in hierarchy
        /// </summary>
        /// <param name="index"></param>
        private void SetPosition(int index)
        {
            transform.SetSiblingIndex(index);
        }

        //--Chamada do evento ao clicar
        /// <summary>
        /// Event call
        /// </summary>
        /// <param name="state"></param>
        private void OnButtonClicked(bool state)
        {
            // The event is raised only on selection, not when the ToggleGroup turns the previously
            // selected tab off; both cases recolour the tab.
            if ((OnButtonPressed != null) && state)
            {
                OnButtonPressed(Id);
            }
            isOn = state;
        }

        //Alterar cor
        private void ChangeTabColor(bool value)
        {
            m_isOn = value;

            if (m_isOn)
            {
                m_button.image.color = m_activeColor;
                m_button.GetComponentInChildren<Text>().color = m_activeTextColor;
            }
            else
            {
                m_button.image.color = m_normalColor;
                m_button.GetComponentInChildren<Text>().color = m_normalTextColor;
            }
        }

        #endregion
    }
}
