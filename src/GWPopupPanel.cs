/*
 * Shows one shared popup with a wrapped text label, an optional input field and the first
 * buttonCount of its buttons, sizing the frame to fit before it animates in. A caller sets the
 * text, button labels and actions, then calls showPopup, which runs resizeFrame and popup either
 * at once or on the next input event. A tap reaches buttonWasPressed through the button's
 * UIButtonMessage. The button's name gives the action index, the stored action runs, and every
 * button is renamed inactive before unpop runs after a short delay. Button names therefore carry
 * the armed state: setButtonLabel arms one button, and unNameButtons disarms them all.
 */
using UnityEngine;
using System;

public class GWPopupPanel : MonoBehaviour 
{
	/// <summary>
	/// Cache behind sharedPopupPanel, filled on first use by a scene search.
	/// </summary>
	private static GWPopupPanel sharedStaticPanel;
	
	/// <summary>
	/// Each object here is scaled to the computed panel width and height in resizeFrame, through
	/// its UIWidget's cached transform when it has one.
	/// </summary>
	public GameObject[] widgetsToSize;

	public UIPanel panelToPop;
	
	public UILabel contentsLabel;

	public 	float panelWidth							= 350;
	
	/// <summary>
	/// How many buttons, counted from index 0, resizeFrame shows and stacks; the rest are
	/// deactivated. It is read as an index bound into buttons, so it has to stay within
	/// buttons.Length.
	/// </summary>
	public	int buttonCount								= 1;
	
	public 	UIImageButton[] buttons;
	
	/// <summary>
	/// Layout sizes in panel-local units: inputHeight and a second gutter are reserved only while
	/// the input field is active, and labelSidePadding is taken off panelWidth to get the label's
	/// wrap width.
	/// </summary>
	public	float inputHeight							= 65;
	public	int labelSidePadding						= 10;
	public	int topMargin								= 10;
	public	int	bottomMargin							= 10;
	public	int gutterTwixtLabelAndButtons				= 15;
	public	int buttonPadding							= 10;

	public 	float popTime1								= 0.5f;
	public 	float popTime2								= 0.1f;

	public UIInput inputField;
	
	/// <summary>
	/// Parallel per-button arrays indexed like buttons; they are created in Start, so
	/// setButtonAction and performAction depend on Start having run first.
	/// </summary>
	private Action [] buttonActions;
	private GameObject[] buttonTargets;
	private BBPopupLink[] linkButtonTargets;
	/// <summary>
	/// True when the button's last setButtonAction call gave it a BBPopupLink; false after either
	/// of the other overloads.
	/// </summary>
	private bool[] targetsAreNotGameobjects;

	public bool useSlider = false;
	

	/// <summary>
	/// Finds the first GWPopupPanel in the scene on first use and caches it. If the cached object
	/// has been destroyed, Unity's null comparison is true and the search runs again. With none
	/// present it logs and returns null.
	/// </summary>
	public static	GWPopupPanel				sharedPopupPanel
	{
		get
		{
			if (sharedStaticPanel == null)
			{
				sharedStaticPanel = FindObjectOfType(typeof(GWPopupPanel)) as GWPopupPanel;
				
				if (sharedStaticPanel == null)
				{
					Debug.Log("Could not locate a GWPopupPanel object. You have to have exactly one GWPopupPanel in the scene.");
					return null;
				}
			}
			
			return sharedStaticPanel;
		}
	}


	/// <summary>
	/// Sets the text and a single button whose press sends delegateAction to delegateObject. It
	/// then places the panel in world space at a configured portrait offset or at the origin, and
	/// shows it.
	/// </summary>
	public static void popupSingleButton(string content, string buttonLabel, string delegateAction, GameObject delegateObject, bool offsetForPortrait)
	{
		sharedPopupPanel.setPopupContents(content);
		
		sharedPopupPanel.buttonCount = 1;
		sharedPopupPanel.setButtonLabel(0, buttonLabel);
		sharedPopupPanel.setButtonAction(0, delegateAction, delegateObject);
		
		if (offsetForPortrait)
		{
			Vector3 offset = BBConfigManager.instance.vector3ForKey("unityPopupPortraitOffset");
			sharedPopupPanel.transform.position = offset;
		}
		else
		{
			sharedPopupPanel.transform.position = Vector3.zero;
		}
			
		sharedPopupPanel.showPopup();
	}
	
	// Use this for initialization
	void Start () 
	{
		// Collapses the panel so it starts invisible until popup scales it up.
		panelToPop.transform.localScale = new Vector3(float.Epsilon, float.Epsilon, float.Epsilon);
		
		buttonActions = new Action[buttons.Length];
		buttonTargets = new GameObject[buttons.Length];
		linkButtonTargets = new BBPopupLink[buttons.Length];
		targetsAreNotGameobjects = new bool[buttons.Length];

		//name our buttons in order
		int index = 0;
		foreach (UIImageButton button in buttons)
		{
			buttonActions[index] = null;
			buttonTargets[index] = null;
			linkButtonTargets[index] = null;
			
			// The button_N names are temporary; unNameButtons below replaces them before any
			// button can be tapped.
			button.gameObject.name = "button_" + (index++);
			
			UIButtonMessage mMessage = button.gameObject.GetComponent<UIButtonMessage>();
            if (mMessage == null)
            {
				print("BUTTON IS MISSING UIBUTTONMESSAGE");
			} 
			else
			{
				// Routes each click to this panel's buttonWasPressed, which then needs the
				// button's name to find the action.
				mMessage.target = gameObject;
				mMessage.functionName = "buttonWasPressed";
			}
		}
		
		inputField.gameObject.SetActive(false);
		
		// Leaves every button disarmed until setButtonLabel gives it an AutoplayPopupButton_N
		// name.
		unNameButtons();
	}
	
	public void testAction()
	{
		print("this works!");
	}
	
	public void buttonWasPressed(GameObject button)
	{
		int buttonIndex = 0;
		
		// Names like "AutoplayPopupButton_2" split into two parts and give index 2; any other
		// shape, such as "InactivePopupButton", is a button that must not act.
		string[] split = button.name.Split(new char[]{"_"[0]});

		if (split.Length == 2)
		{
			// The part after the underscore must be an integer, or int.Parse throws.
			buttonIndex = int.Parse(split[1]);
		}
		else
		{
			return;
		}
		
		performAction(buttonIndex);
		
		// Disarming before the 0.1 second wait means a second tap in that window splits to a
		// single part and returns without acting.
		unNameButtons();
		Invoke("unpop", 0.1f);
	}
	
	public void performAction(int actionIndex)
	{
		// Each button keeps the kind of target its own setButtonAction call gave it.
		if (targetsAreNotGameobjects[actionIndex])
		{
			Debug.Log("targetsAreNotGameobjects" + actionIndex);
			performActionOnStoryLink(actionIndex);
		}
		else
		{
			// After running, the button's collider is turned off, so the same action cannot fire
			// again until a setButtonAction call enables it.
			if (buttonActions[actionIndex] != null)
			{
				buttonActions[actionIndex]();
				buttons[actionIndex].collider.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Sends GameObject and Action buttons back to performAction, and performAction sends link
	/// buttons here, so each method only forwards the kind it does not handle and the two never
	/// call each other in a loop. A link action runs only when its link target is set.
	/// </summary>
	public void performActionOnStoryLink(int actionIndex)
	{
		if (!targetsAreNotGameobjects[actionIndex])
		{
			performAction(actionIndex);
			return;
		}
		
		if ((buttonActions[actionIndex] != null) && (linkButtonTargets[actionIndex] != null))
		{
			buttonActions[actionIndex]();
			buttons[actionIndex].collider.enabled = false;
		}
	}
	
	/// <summary>
	/// Clears the link flag but leaves any earlier buttonTargets or linkButtonTargets entry in
	/// place.
	/// </summary>
	public void setButtonAction(int buttonIndex, Action completion)
	{
		buttons[buttonIndex].collider.enabled = true;
		buttonActions[buttonIndex] = completion;
		
		targetsAreNotGameobjects[buttonIndex] = false;
	}
	
	public void setButtonAction(int buttonIndex, string action, GameObject target)
	{
		buttons[buttonIndex].collider.enabled = true;
		// The closure captures target and action; with DontRequireReceiver, a target lacking the
		// method is ignored silently.
		buttonActions[buttonIndex] = delegate()
		{
			target.SendMessage(action, SendMessageOptions.DontRequireReceiver);
		};
		
		buttonTargets[buttonIndex] = target;
		targetsAreNotGameobjects[buttonIndex] = false;
	}
	
	public void setButtonAction(int buttonIndex, string action, BBPopupLink target)
	{
		buttons[buttonIndex].collider.enabled = true;
		// The closure captures buttonIndex, so the link is told which button was pressed.
		buttonActions[buttonIndex] = delegate()
		{
			target.performPopupButtonAction(buttonIndex);
		};
		
		linkButtonTargets[buttonIndex] = target;
		targetsAreNotGameobjects[buttonIndex] = true;
	}

	/// <summary>
	/// Writes the prompt into every UILabel child and activates the field. resizeFrame reserves
	/// space for the field only when this runs before showPopup.
	/// </summary>
	public void setInputLabel(string label)
	{
		inputField.gameObject.SetActive(true);
		foreach (Transform t in inputField.gameObject.transform)
		{
			UILabel subLabel = t.gameObject.GetComponent<UILabel>();
			if (subLabel != null)
			{
				subLabel.text = label;
			}
			
		}
	}
	
	/// <summary>
	/// Returns the text of the first UILabel child in transform order, or null when there is none.
	/// </summary>
	public string inputString()
	{
		foreach (Transform t in inputField.gameObject.transform)
		{
			UILabel subLabel = t.gameObject.GetComponent<UILabel>();
			if (subLabel != null)
			{
				return subLabel.text;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Naming the button AutoplayPopupButton_N is what arms it for buttonWasPressed; indexes past
	/// the array are ignored.
	/// </summary>
	public void setButtonLabel(int buttonIndex, string label)
	{
		if (buttonIndex >= buttons.Length)
			return;
		
		UIImageButton thisButton = buttons[buttonIndex];
		thisButton.gameObject.name = "AutoplayPopupButton_" + buttonIndex;
		
		foreach (Transform t in thisButton.gameObject.transform)
		{
			UILabel subLabel = t.gameObject.GetComponent<UILabel>();
			if (subLabel != null)
			{
				subLabel.text = label; 
			}
		}
	}
	
	public void test()
	{
		popupSingleButton("Bacon ipsum dolor sit amet magna aliquip quis bacon, in veniam culpa. Pork belly tongue tempor ad venison strip steak sausage. Est pancetta incididunt, qui tail pork belly bacon reprehenderit eiusmod venison exercitation.", "Test this Button", "testAction", gameObject, false);
	}

	
	public void appendPopupContents(string newContents)
	{
		// The wrap width is panelWidth minus labelSidePadding, e.g. 350 - 10 = 340. The new text
		// is laid out only on the next resizeFrame.
		contentsLabel.text = (contentsLabel.text + newContents);
		contentsLabel.lineWidth = (int) panelWidth - labelSidePadding;
		contentsLabel.MarkAsChanged();
	}
	
	public void setPopupContents(string newContents)
	{
		contentsLabel.text = newContents;
		contentsLabel.lineWidth = (int) panelWidth - labelSidePadding;
		contentsLabel.MarkAsChanged();
	}
	

	public void showPopup()
	{
		// While combat is paused, layout and animation wait for the next input event, but the open
		// notification is posted straight away in both cases.
		if (BBScreenShotController.instance.pauseCombat)
		{
			BBAnimationHelper.playOnNextInputEvent(delegate() {
				
	        	resizeFrame();
				popup();
	        });
		}
		else
		{
			resizeFrame();
			popup();
		}
		
		BBNotificationServer.instance.postNotification("BBOpenPopupNotification");
	}
	
	/// <summary>
	/// Stacks widgets top-down inside a frame of height topMargin + label + gutter + (input +
	/// gutter) + buttons with padding + bottomMargin, placing each widget at its centre. Example:
	/// 10 + 60 + 15 + (40 + 10) + 10 = 145. The label centre is 72.5 - 10 - 30 = 32.5, and one
	/// 40-high button is centred at 2.5 - 15 - 20 = -32.5. After its padding the cursor is at
	/// -62.5, leaving exactly bottomMargin to the frame bottom at -72.5.
	/// </summary>
	public void resizeFrame()
	{
		//caculate height
		
		float panelHeight = topMargin;
		
		UIFont labelFont = contentsLabel.font;
		// The printed size is in font units; multiplying by the label's y scale turns it into the
		// panel-local height used for layout.
		Vector2 labelSize = labelFont.CalculatePrintedSize(contentsLabel.processedText, false, UIFont.SymbolStyle.Uncolored);
		
		labelSize.y *= contentsLabel.transform.localScale.y;

		panelHeight += labelSize.y;
		
		panelHeight += gutterTwixtLabelAndButtons;
		
		if (inputField.gameObject.activeSelf)
		{
			panelHeight += inputHeight;
			panelHeight += gutterTwixtLabelAndButtons;
		}
		
		for (int index = 0; index < buttonCount; index++)
		{
			UIImageButton button= buttons[index];
			// A button's height is its target sprite's y scale times the button's own y scale; the
			// same product is recomputed when placing it below.
			panelHeight += (button.target.cachedTransform.localScale.y * button.transform.localScale.y);
			panelHeight += buttonPadding;
			button.gameObject.SetActive(true);
		}
		
		panelHeight += bottomMargin;
		
		//hide some buttons
		for (int index = buttonCount; index < buttons.Length; index++)
		{
			UIImageButton button= buttons[index];
			button.gameObject.SetActive(false);
		}
		
		//resize frame text and buttons
		Vector3 widgetPosition = Vector3.zero;
		widgetPosition.z = -1; //label stuff was disappearing sometimes.
		
		//label
		widgetPosition.y += (panelHeight / 2);
		widgetPosition.y -= topMargin;
		widgetPosition.y -= (labelSize.y / 2);
		
		contentsLabel.cachedTransform.localPosition = widgetPosition;
		
		widgetPosition.y -= (labelSize.y / 2);
		
		//inputField
		if (inputField.gameObject.activeSelf)
		{
			widgetPosition.y -= gutterTwixtLabelAndButtons;
			widgetPosition.y -= inputHeight/2; 
			
			inputField.gameObject.transform.localPosition = widgetPosition;
			
			widgetPosition.y -= inputHeight/2; 
		}
		
		//buttons
		widgetPosition.y -= gutterTwixtLabelAndButtons;
		for (int index = 0; index < buttonCount; index++)
		{
			UIImageButton button= buttons[index];
			float buttonHeight = (button.target.cachedTransform.localScale.y * button.transform.localScale.y);
			
			widgetPosition.y -= buttonHeight/2;
			
			button.transform.localPosition = widgetPosition;
			
			widgetPosition.y -= buttonHeight/2;
			
			if (index < buttonCount)
			{
				widgetPosition.y -= buttonPadding;
			}
		}
		
		//resize panels
		foreach (GameObject thePanelToPop in widgetsToSize)
		{
			UIWidget panelWidget = thePanelToPop.GetComponent<UIWidget>();
			if (panelWidget != null)
			{
				panelWidget.cachedTransform.localScale = new Vector3(panelWidth, panelHeight, 1);
			}
			else
			{
				thePanelToPop.transform.localScale = new Vector3(panelWidth, panelHeight, 1);
			}
		}
		
		//position offscreen gui panels
		Vector3 pos = transform.localPosition;
		// When the frame's top reaches the screen's top, the panel moves down by half the overflow
		// plus 10. Example: y 0, height 700, screen height 640 gives 350 - 320 = 30, so y becomes
		// -25. The panel is only ever moved down here, and the new position stays for later popups
		// unless popupSingleButton sets it again.
		float frameTop = (pos.y + (panelHeight / 2));
		float screenTop = (BBOrientationController.screenHeight / 2);
		
		if (frameTop >= screenTop)
		{
			float difference = (frameTop - screenTop);
			
			pos.y -= (difference/2);
			
			//we need a little buufer;
			pos.y -= 10;
			
			transform.localPosition = pos;
		}
		
		// The widgets were rescaled and moved directly, so they are told to redraw.
		markPanel();
	}

	public void popup()
	{
		BBPopupper.lerpPop(panelToPop.transform);
	}
	
	public void unNameButtons()
	{
		foreach (UIImageButton button in buttons)
		{
			button.gameObject.name = "InactivePopupButton";
		}
	}
	
	public void unpop()
	{
		// Hiding the input field here keeps the next resizeFrame from reserving space for it.
		// useSlider chooses a BBPanelSmash notification instead of the lerp animation.
		inputField.gameObject.SetActive(false);
		
		if (useSlider)
		{
			BBNotificationServer.instance.postNotification("BBPanelSmash", panelToPop.gameObject);
		}
		else
		{
			BBPopupper.lerpUnpop(panelToPop.transform);
		}
		
		BBNotificationServer.instance.postNotification("BBClosePopupNotification");
	}
	
	public void markPanel()
	{
		// Sent to every child, and children without MarkAsChanged are skipped.
		panelToPop.BroadcastMessage("MarkAsChanged", SendMessageOptions.DontRequireReceiver);
	}
}
