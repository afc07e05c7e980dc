using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
    /// <summary>
    /// Tab bar whose ToggleGroup keeps exactly one tab selected; can size each tab in proportion to
    /// the length of its label.
    /// </summary>
    [RequireComponent(typeof(ToggleGroup))] //Serve para uni muiltos botoes similares para logica de selecionar apenas 1 como "aba selecionada"
    public class TabMenu : MonoBehaviour
    {
        #region Attributes

        /// <summary>
        /// Container of Tab menu elements
        /// </summary>
        private const string CONTAINER_NAME = "TabMenu";

        /// <summary>
        /// Initial font size
        /// </summary>
        private static readonly int SIZE_FONT_INIT = 2;

        /// <summary>
        /// Size font padding
        /// </summary>
        private static readonly int SIZE_FONT_PADDING = 7;

        /// <summary>
        /// Container of Tab menu elements
        /// </summary>
        [SerializeField]
        private Transform m_tabMenuContainer;

        /// <summary>
        /// Current selected tab instance
        /// </summary>
        [SerializeField]
        private TabElement m_currentTab;

        //Private var - Current tab index
        [SerializeField]
        private int m_currentTabIndex;

        [SerializeField]
        private ToggleGroup m_tabGroup;     //Private var - Toggle group to controll unique toggle selection

        [SerializeField]                    //Private var - List with each element in tab menu
        private List<TabElement> m_tabItensList = new List<TabElement>();


        public delegate void TabSelectedDelegate(int index);
        public event TabSelectedDelegate OnTabSelected;
        #endregion

        #region Properties

        //Pubic property - List with each element in tab menu
        public List<TabElement> tabItemsList
        {
            get
            {
                return m_tabItensList;
            }
            set
            {
                m_tabItensList = value;
            }
        }

        //Pubic property - Current selected tab instance
        public TabElement currentTab
        {
            get
            {
                return m_currentTab;
            }
        }

        //Pubic property - Current tab index
        public int currentTabIndex
        {
            get
            {
                return m_currentTabIndex;
            }
            set
            {
                m_currentTabIndex = value;
            }
        }

        //--Grupo de botões
        /// <summary>
        /// Property to get tabGroup
        /// </summary>
        public ToggleGroup tabGroup
        {
            get
            {
                return m_tabGroup;
            }
        }

        #endregion

        #region Methods

        private void Awake()
        {
            m_tabMenuContainer = transform;
            m_tabGroup = m_tabMenuContainer.GetComponent<ToggleGroup>();
        }

        /// <summary>
        /// String list to initialize tab menu
        /// </summary>
        /// <param name="tabs"> string array </param>
        public void Initialize(string[] tabs, bool tabGenerationByText = false)
        {
            for (int i = 0; i < tabs.Length; i++)
            {
                AddItem(tabs[i]);
            }

            if (tabGenerationByText)
            {
                TabGeneration();
            }
        }

        /// <summary>
        /// TabElement list  to initialize tab menu
        /// </summary>
        /// <param name="tabElements"> TabElement array </param>
        public void Initialize(TabElement[] tabElements)
        {
            for (int i = 0; i < tabElements.Length; i++)
            {
                // Ids are array positions, and TabChanged looks tabs up by them, so the list must
                // keep that same order.
                tabElements[i].Initialize(i, tabElements[i].label, m_tabGroup);
                m_tabItensList.Add(tabElements[i]);
                tabElements[i].OnButtonPressed += TabChanged;

                if (i == 0)
                {
                    // The first tab starts selected; setting isOn raises onValueChanged, which
                    // raises OnTabSelected(0) if anyone is already listening.
                    tabElements[i].tabButton.isOn = true;
                }
                else
                {
                    tabElements[i].tabButton.isOn = false;
                }
            }
        }

        //--Adicionar na lista de abas
        public void AddItem(string item)
        {
            // Appending at Count keeps each id equal to its list position.
            AddItem(item, m_tabItensList.Count);
        }

        //--Adicionar na lista de abas e coloca no index
        /// <summary>
        /// Method to add a item in TabMenu
        /// </summary>
        /// <param name="item"> Label of new tab </param>
        /// <param name="index"> Position in list </param>
        public void AddItem(string item, int index)
        {
            TabElement tabEle = TabElement.Create(m_tabMenuContainer);
            tabEle.Initialize(index, item, m_tabGroup);
            // The tab is always appended, whatever index is given, so an index that differs from
            // its list position makes TabChanged pick the wrong tab.
            m_tabItensList.Add(tabEle);
            tabEle.OnButtonPressed += TabChanged;

            if (index == 0)
            {
                tabEle.tabButton.isOn = true;
            }
            else
            {
                tabEle.tabButton.isOn = false;
            }
        }

        //--Alterar o verdadeiro e falso das abas
        /// <summary>
        /// Method to change tab states
        /// </summary>
        /// <param name="tabIndex"></param>
        public void TabChanged(int tabIndex)
        {
            m_currentTabIndex = tabIndex;
            // Throws if tabIndex is outside the list.
            m_currentTab = m_tabItensList[m_currentTabIndex];

            if (OnTabSelected != null)
            {
                OnTabSelected(tabIndex);
            }
        }

        //--Geração de aba
        #region Tab Generation

        /// <summary>
        /// Method to generate tabs by text
        /// </summary>
        private void TabGeneration()
        {
            // Zero means no font size has been chosen yet.
            int sizeFontPadding = 0;
            float totalMenuLabelSize = 0;
            float totalMenuSize = 0;
            float paddingSize = 0;
            // The width must already be laid out; before the first layout pass it can be zero and
            // every tab then gets zero width.
            totalMenuSize = gameObject.GetComponent<RectTransform>().rect.width;

            foreach (TabElement item in m_tabItensList)
            {
                totalMenuLabelSize += item.label.Length;
            }

            foreach (TabElement item in m_tabItensList)
            {
                LayoutElement itemLayout = item.GetComponent<LayoutElement>();
                //Set all with same size, then reajust size font
                float sizeItem = (totalMenuSize / totalMenuLabelSize) * item.label.Length;
                itemLayout.preferredWidth = sizeItem;

                Text itemText = item.GetComponentInChildren<Text>();

                //Get size text font to fit in preferededWidth
                itemText.fontSize = SIZE_FONT_INIT;
                // Grows the font until the text fills its share; a zero width or an empty label
                // ends the loop at once.
                while (itemText.preferredWidth < sizeItem)
                {
                    itemText.fontSize = itemText.fontSize + 1;
                }

                //Get minor size font
                if (itemText.fontSize < sizeFontPadding || sizeFontPadding == 0)
                {
                    sizeFontPadding = itemText.fontSize;
                }
            }

            // Steps down 7 points to leave room around the text, but never below 2.
            if (sizeFontPadding - SIZE_FONT_PADDING >= SIZE_FONT_INIT)
            {
                sizeFontPadding = sizeFontPadding - SIZE_FONT_PADDING;
            }
            else
            {
                Debug.LogError("Evaluated font size less than initial font size. Set initial font size = " + SIZE_FONT_INIT);
                sizeFontPadding = SIZE_FONT_INIT;
            }

            foreach (TabElement item in m_tabItensList)
            {
                item.GetComponentInChildren<Text>().fontSize = sizeFontPadding;
            }

            foreach (TabElement item in m_tabItensList)
            {
                LayoutElement itemLayout = item.GetComponent<LayoutElement>();
                float itemSize = itemLayout.preferredWidth;
                Text itemText = item.GetComponentInChildren<Text>();
                float itemTextSize = itemText.preferredWidth;

                // Half of each tab's free space, averaged below, becomes the shared padding added
                // to every text width.
                paddingSize = paddingSize + (itemSize - itemTextSize) / 2;
            }

            // Dividing by a count of zero gives NaN padding when there are no tabs.
            paddingSize = paddingSize / m_tabItensList.Count;

            foreach (TabElement item in m_tabItensList)
            {
                LayoutElement itemLayout = item.GetComponent<LayoutElement>();
                Text itemText = item.GetComponentInChildren<Text>();
                itemLayout.preferredWidth = itemText.preferredWidth + paddingSize;
            }
        }

        #endregion

        #endregion
    }
}
