/*
 * Holds one hotkey binding for an audio endpoint: the task it triggers, a modifier bit mask, a key
 * code, enable and registration state, and the endpoint ID. Two read-only properties turn these
 * values into display text through localized resource strings, one for the task and one for the
 * key combination.
 */
using System.Windows.Input;
namespace Meltazo
{
    public class HotKeyInfo
    {
        private HotKeyTask taskID;

        private uint modifierKey = 0u;

        private uint virtualKey = 0u;

        private bool isEnabled = false;

        /// <summary>
        /// Kept as a raw number rather than a flag, and HotKeyMgr copies it unchanged from the
        /// native registration result.
        /// </summary>
        private uint isRegistered = 0u;

        private string endpointID;

        public HotKeyTask TaskID
        {
            get
            {
                return taskID;
            }
            set
            {
                taskID = value;
            }
        }

        
        public uint ModifierKey
        {
            get
            {
                return modifierKey;
            }
            set
            {
                modifierKey = value;
            }
        }

        
        /// <summary>
        /// Holds a WPF Key value stored as a number, not a Windows virtual-key code, and HotKeyMgr
        /// converts between the two when reading and writing.
        /// </summary>
        public uint InputKey
        {
            get
            {
                return virtualKey;
            }
            set
            {
                virtualKey = value;
            }
        }

        
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
            }
        }

        
        public uint IsRegistered
        {
            get
            {
                return isRegistered;
            }
            set
            {
                isRegistered = value;
            }
        }

        
        public string EndpointID
        {
            get
            {
                return endpointID;
            }
            set
            {
                endpointID = value;
            }
        }

        
        public string TaskName
        {
            get
            {
                // Only the two scout-mode tasks have names, and any other task gives an empty
                // string.
                switch (TaskID)
                {
                    case HotKeyTask.ScoutModeOn:
                        return MalcolmUtil.GetResourceString("resStrHotKeyTurnOnScoutMode");
                    case HotKeyTask.ScoutModeOff:
                        return MalcolmUtil.GetResourceString("resStrHotKeyTurnOffScoutMode");
                    default:
                        return "";
                }
            }
        }

        public string KeySequence
        {
            get
            {
                // Modifiers are added in the fixed order Ctrl, Shift, Alt whatever their bit
                // values, each followed by " + ". For example, ModifierKey 6 with InputKey Key.F5
                // gives "Ctrl + Shift + F5" in the localized words.
                string text = "";
                if ((ModifierKey & 2) != 0)
                {
                    text = text + MalcolmUtil.GetResourceString("resStrKeyCtrl") + " + ";
                }
                if ((ModifierKey & 4) != 0)
                {
                    text = text + MalcolmUtil.GetResourceString("resStrKeyShift") + " + ";
                }
                if ((ModifierKey & 1) != 0)
                {
                    text = text + MalcolmUtil.GetResourceString("resStrKeyAlt") + " + ";
                }
                // With no key set, the text keeps its trailing separator, such as "Ctrl + ", and
                // with no modifiers as well it is empty.
                if (InputKey == 0)
                {
                    return text;
                }
                return text + ((Key)InputKey).ToString();
            }
        }

        
        public HotKeyInfo()
        {
        }
    }
}
