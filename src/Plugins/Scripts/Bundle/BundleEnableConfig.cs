/*
 * Holds how a bundle becomes active: the action, the rule type, and the stat key and value it
 * waits for. StatValue is an object, which BundleManager casts to int before comparing.
 */
using System;

namespace BrataRen.MergeDragons
{
    public class BundleEnableConfig
    {
        public BundleEnableConfig(BundleEnableAction i_enableAction, BundleEnableRuleType i_enableRule, String i_statKey, object i_statValue)
        {
            EnableAction = i_enableAction;
            EnableRuleType = i_enableRule;
            StatKey = i_statKey;
            StatValue = i_statValue;
        }

        public BundleEnableAction EnableAction { get; private set; }
        public BundleEnableRuleType EnableRuleType { get;  private set; }
        public String StatKey { get; private set; }
        public Object StatValue { get; private set; }
    }
}
