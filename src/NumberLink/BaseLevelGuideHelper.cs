/*
 * Holds the game and guide hand that every level guide helper shares; subclasses supply the three
 * guide steps, and ShowLevelGuide takes a start delay.
 */
using UnityEngine;

namespace NumberLink
{
    public abstract class BaseLevelGuideHelper : ILevelGuideHelper
    {
        protected  NumberLinkGame numberLinkGame;

        protected GuideHand guideHand;

        public BaseLevelGuideHelper(NumberLinkGame game, GuideHand guideHand)
        {
            this.numberLinkGame = game;
            this.guideHand = guideHand;
        }

        public abstract void AddGuideLine();

        public abstract void InitLevelGuide();

        public abstract void ShowLevelGuide(float delay);
    }
}
