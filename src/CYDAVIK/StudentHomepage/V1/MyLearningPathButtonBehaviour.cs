/*
 * Homepage button that runs the shared initialization, then keeps the first GAF movie clip found
 * among its children.
 */
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.Utils;
using UnityEngine;
using CYDAVIK.World.V1.Processors;
using GAF.Core;

namespace CYDAVIK.StudentHomepage.V1
{
    public class MyLearningPathButtonBehaviour : StudentHomepageButtonBehaviour
    {
		private GAFMovieClip m_gafAnimation;

        public override void Init(MarketLocation location)
        {
            base.Init(location);
		
			m_gafAnimation = GetComponentInChildren<GAFMovieClip>();
		}
    }
}
