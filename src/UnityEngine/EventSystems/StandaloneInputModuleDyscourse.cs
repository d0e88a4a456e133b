/*
 * UI input module that drives selection from the game's global input manager instead of Unity's
 * axis events. Each Process sends an update-selected event to the selected object, then a move
 * event if that was not used, then submit or cancel if neither was used. Moves come from
 * single-click direction flags. They are rate-limited by inputActionsPerSecond, but a held or
 * clicked direction bypasses the limit. A Mouse/Buttons mode flag decides whether submit works and
 * when the selection is rebuilt on returning to buttons. Mouse positions are sampled only to
 * decide activation.
 */
using UnityEngine;

namespace UnityEngine.EventSystems
{
    [AddComponentMenu("Event/Standalone Input Module")]
    public class StandaloneInputModuleDyscourse : PointerInputModule
    {

        public string cancelButton
        {
            get { return m_CancelButton; }
            set { m_CancelButton = value; }
        }

        public string horizontalAxis
        {
            get { return m_HorizontalAxis; }
            set { m_HorizontalAxis = value; }
        }

        public float inputActionsPerSecond
        {
            get { return m_InputActionsPerSecond; }
            set { m_InputActionsPerSecond = value; }
        }

        public string submitButton
        {
            get { return m_SubmitButton; }
            set { m_SubmitButton = value; }
        }

        public string verticalAxis
        {
            get { return m_VerticalAxis; }
            set { m_VerticalAxis = value; }
        }

        public bool allowActivationOnMobileDevice
        {
            get { return m_AllowActivationOnMobileDevice; }
            set { m_AllowActivationOnMobileDevice = value; }
        }

        [SerializeField]
        private string m_SubmitButton = "Submit";
        [SerializeField]
        private string m_VerticalAxis = "Vertical";
        [SerializeField]
        private string m_CancelButton = "Cancel";
        [SerializeField]
        private float m_InputActionsPerSecond = 10f;
        [SerializeField]
        private string m_HorizontalAxis = "Horizontal";
        [SerializeField]
        private bool m_AllowActivationOnMobileDevice;

        /// <summary>
        /// Starts in Buttons mode so submit and cancel work before any mouse use.
        /// </summary>
        private InputMode m_CurrentInputMode = InputMode.Buttons;
        
        /// <summary>
        /// Unscaled time after which the next rate-limited move may be sent.
        /// </summary>
        private float m_NextAction;
        private Vector2 m_MousePosition;
        private Vector2 m_LastMousePosition;

        /// <summary>
        /// StateThreshold is static, so this setting applies to every InControl two-axis control,
        /// not only this module.
        /// </summary>
        protected StandaloneInputModuleDyscourse() 
        {
            InControl.TwoAxisInputControl.StateThreshold = 0.5f;
        }

        public override void ActivateModule()
        {
            base.ActivateModule();
            // Both samples are made equal so the mouse delta starts at zero.
            m_MousePosition = Input.mousePosition;
            m_LastMousePosition = Input.mousePosition;

            GameObject gameObject = eventSystem.currentSelectedGameObject;
            if (gameObject == null)
            {
                gameObject = eventSystem.lastSelectedGameObject;
            }
            if (gameObject == null)
            {
                gameObject = eventSystem.firstSelectedGameObject;
            }

            // Clearing and then re-selecting sends fresh deselect and select events to the chosen
            // object. The chosen object falls back from current to last to first selected.
            eventSystem.SetSelectedGameObject(null, GetBaseEventData());
            eventSystem.SetSelectedGameObject(gameObject, GetBaseEventData());
        }

        /// <summary>
        /// Any held or single-clicked direction allows processing at once; otherwise processing
        /// waits until m_NextAction passes. At 10 actions per second, a move at t=2.0 blocks timed
        /// moves until after 2.1.
        /// </summary>
        private bool AllowMoveEventProcessing(float time)
        {
            bool inValue = InputManagerGlobal.Instance.IsRightPressed || InputManagerGlobal.Instance.IsLeftPressed || InputManagerGlobal.Instance.IsUpPressed || InputManagerGlobal.Instance.IsDownPressed;

            inValue |= InputManagerGlobal.Instance.SingleClickDown || InputManagerGlobal.Instance.SingleClickLeft || InputManagerGlobal.Instance.SingleClickRight || InputManagerGlobal.Instance.SingleClickUp;

            return inValue || time > m_NextAction;
        }

        public override void DeactivateModule()
        {
            base.DeactivateModule();
            ClearSelection();
        }

        /// <summary>
        /// Built only from single-click flags. Left overrides right and down overrides up when both
        /// are set, so each component is -1, 0 or 1.
        /// </summary>
        private Vector2 GetRawMoveVector()
        {
            Vector2 move = Vector2.zero;
            if (InputManagerGlobal.Instance.SingleClickRight)
            {
                move.x = 1f;
            }
            if (InputManagerGlobal.Instance.SingleClickLeft)
            {
                move.x = -1f;
            }
            move.y = 0f;
            if (InputManagerGlobal.Instance.SingleClickUp)
            {
                move.y = 1f;
            }
            if (InputManagerGlobal.Instance.SingleClickDown)
            {
                move.y = -1f;
            }

            return move;
        }

        public override bool IsModuleSupported()
        {
            // Always true off mobile; on mobile it needs the allow flag.
            return m_AllowActivationOnMobileDevice || !Application.isMobilePlatform;
        }

        public override void Process()
        {
            // A handler that uses the update event blocks both the move and the submit this frame.
            bool usedEvent = SendUpdateEventToSelectedObject();
            if (!usedEvent)
            {
                usedEvent |= SendMoveEventToSelectedObject();
            }

            if (!usedEvent)
            {
                SendSubmitEventToSelectedObject();
            }

            ProcessMouseEvent();
        }

        private void ProcessMouseEvent()
        {
        }

        /// <summary>
        /// Walks up from go to the nearest object with a select handler; if there is none, the
        /// selection is cleared.
        /// </summary>
        public void SelectButton(GameObject go)
        {
            GameObject obj = ExecuteEvents.GetEventHandler<ISelectHandler>(go);
            eventSystem.SetSelectedGameObject(obj, null);
        }


        public void DeselectButtons()
        {
            eventSystem.SetSelectedGameObject(null, null);
        }


        /// <summary>
        /// On press, the target is the pointer-down handler or else the click handler. Begin-drag
        /// fires immediately rather than after movement, and the pressed object becomes selected.
        /// On release, a click goes out only if the press and release resolve to the same handler.
        /// Otherwise a drop is sent if a drag was active. All press and drag state is then cleared.
        /// </summary>
        private void ProcessMousePress(PointerEventData pointerEvent, bool pressed, bool released)
        {
            var currentOverGo = pointerEvent.pointerCurrentRaycast.gameObject;

            // PointerDown notification
            if (pressed)
            {
                pointerEvent.eligibleForClick = true;
                pointerEvent.delta = Vector2.zero;
                pointerEvent.pressPosition = pointerEvent.position;
                pointerEvent.pointerPressRaycast = pointerEvent.pointerCurrentRaycast;

                // search for the control that will receive the press
                var newPressed = ExecuteEvents.ExecuteHierarchy(currentOverGo, pointerEvent, ExecuteEvents.pointerDownHandler);

                // didnt find a press handler... search for a click handler
                if (newPressed == null)
                    newPressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOverGo);
                    

                // A different target restarts the click count.
                if (newPressed != pointerEvent.pointerPress)
                {
                    pointerEvent.pointerPress = newPressed;
                    pointerEvent.rawPointerPress = currentOverGo;
                    pointerEvent.clickCount = 0;
                }

                // Save the drag handler as well
                pointerEvent.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(currentOverGo);

                if (pointerEvent.pointerDrag != null)
                ExecuteEvents.Execute(pointerEvent.pointerDrag, pointerEvent, ExecuteEvents.beginDragHandler);

                GameObject selectHandler = ExecuteEvents.GetEventHandler<ISelectHandler>(currentOverGo);

                eventSystem.SetSelectedGameObject(selectHandler, pointerEvent);

            }

            if (released)
            {
                ExecuteEvents.Execute(pointerEvent.pointerPress, pointerEvent, ExecuteEvents.pointerUpHandler);

                var pointerUpHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOverGo);

                // PointerClick and Drop events
                if (pointerEvent.pointerPress == pointerUpHandler && pointerEvent.eligibleForClick)
                {
                    float time = Time.unscaledTime;
                    // Releases less than 0.3 s apart count up: clickTime 1.0 and a release at 1.2
                    // give 2, while a release at 1.5 restarts at 1.
                    if (time - pointerEvent.clickTime < 0.3f)
                        ++pointerEvent.clickCount;
                    else
                        pointerEvent.clickCount = 1;

                    pointerEvent.clickTime = time;

                    ExecuteEvents.Execute(pointerEvent.pointerPress, pointerEvent, ExecuteEvents.pointerClickHandler);
                }
                else if (pointerEvent.pointerDrag != null)
                {
                    ExecuteEvents.ExecuteHierarchy(currentOverGo, pointerEvent, ExecuteEvents.dropHandler);
                }

                pointerEvent.eligibleForClick = false;
                pointerEvent.pointerPress = null;
                pointerEvent.rawPointerPress = null;

                if (pointerEvent.pointerDrag != null)
                    ExecuteEvents.Execute(pointerEvent.pointerDrag, pointerEvent, ExecuteEvents.endDragHandler);

                pointerEvent.pointerDrag = null;


                // send exit events as we need to simulate this on touch up on touch device
                if (currentOverGo != pointerEvent.pointerEnter)
                {
                    if (ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOverGo) != null)
                    {
                        HandlePointerExitAndEnter(pointerEvent, null);
                        HandlePointerExitAndEnter(pointerEvent, currentOverGo);
                    }
                }
            }
            
        }

        protected override void ProcessMove(PointerEventData pointerEvent)
        {
            base.ProcessMove(pointerEvent);

            var currentOverGo = pointerEvent.pointerCurrentRaycast.gameObject;

            // After the base handling, hover is reapplied only for objects with a click handler.
            if (ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOverGo) != null)
            {
                HandlePointerExitAndEnter(pointerEvent, currentOverGo);
            }
            
        }

        /// <summary>
        /// Clears hover on the pointer with id -1 and clears the selection. It then selects the
        /// select handler under that pointer's last hover, falling back to the last selected
        /// object. Returns true only when that fallback was used.
        /// </summary>
        private bool ResetSelection()
        {
            var baseEventData = GetBaseEventData();
            var lpe = GetLastPointerEventData(-1);

            var hover = lpe != null ? lpe.pointerEnter : null;

            HandlePointerExitAndEnter(lpe, null);
            
            eventSystem.SetSelectedGameObject(null, baseEventData);

            bool usedSelectedObject = false;
            var selectHandlerGO = ExecuteEvents.GetEventHandler<ISelectHandler>(hover);

            if ( selectHandlerGO == null)
            {
                selectHandlerGO = eventSystem.lastSelectedGameObject;
                usedSelectedObject = true;
            }

            eventSystem.SetSelectedGameObject(selectHandlerGO, baseEventData);

            return usedSelectedObject;
        }

        /// <summary>
        /// A deadzone of 0.6 passes the raw ±1 values. When leaving Mouse mode, a fallback reset
        /// consumes the input, so no move is sent on that step.
        /// </summary>
        private bool SendMoveEventToSelectedObject()
        {
            float time = Time.unscaledTime;

            if (!AllowMoveEventProcessing(time))
                return false;

            Vector2 movement = GetRawMoveVector();
            var axisEventData = GetAxisEventData(movement.x, movement.y, 0.6f);
            if (!Mathf.Approximately(axisEventData.moveVector.x, 0f)
                    || !Mathf.Approximately(axisEventData.moveVector.y, 0f) )
            {
                if (m_CurrentInputMode != InputMode.Buttons)
                {
                    m_CurrentInputMode = InputMode.Buttons;
                    if (ResetSelection())
                    {
                        m_NextAction = time + 1f / m_InputActionsPerSecond;
                        return true;
                    }
                }

                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, axisEventData, ExecuteEvents.moveHandler);
            }
            // The timer advances even when no direction was pressed.
            m_NextAction = time + 1f / m_InputActionsPerSecond;
            return axisEventData.used;
        }

        private bool SendSubmitEventToSelectedObject()
        {
            // Submit and cancel need a selection and Buttons mode, and both can fire in the same
            // frame.
            if (eventSystem.currentSelectedGameObject == null || m_CurrentInputMode != InputMode.Buttons)
                return false;

            BaseEventData data = GetBaseEventData();
            if (Input.GetButtonDown(m_SubmitButton) || InputManagerGlobal.Instance.IsActionPressed)
            {

                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.submitHandler);
            }

            if (Input.GetButtonDown(m_CancelButton) || InputManagerGlobal.Instance.IsEscapePressedMenu)
            {

                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.cancelHandler);
            }

            return data.used;
        }

        private bool SendUpdateEventToSelectedObject()
        {
            if (eventSystem.currentSelectedGameObject == null)
                return false;

            var data = GetBaseEventData();
            ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.updateSelectedHandler);
            return data.used;
        }

        /// <summary>
        /// Should the StandaloneInputModule be activated.
        /// </summary>
        /// <returns>True if the StandaloneInputModule should be activated.</returns>
        public override bool ShouldActivateModule()
        {
            if (!base.ShouldActivateModule())
                return false;

            // Activates on the submit or cancel buttons, the action flag, nonzero Unity axes, held
            // or clicked directions, mouse motion, or a left mouse press.
            bool shouldActivate = Input.GetButtonDown(m_SubmitButton);
            shouldActivate |= InputManagerGlobal.Instance.IsActionPressed;
            shouldActivate |= Input.GetButtonDown(m_CancelButton);
            shouldActivate |= !Mathf.Approximately(Input.GetAxis(m_HorizontalAxis), 0.0f);
            shouldActivate |= !Mathf.Approximately(Input.GetAxis(m_VerticalAxis), 0.0f);
            shouldActivate |= InputManagerGlobal.Instance.IsRightPressed || InputManagerGlobal.Instance.IsLeftPressed || InputManagerGlobal.Instance.IsUpPressed || InputManagerGlobal.Instance.IsDownPressed;


            // The delta covers the two samples taken by the last UpdateModule.
            shouldActivate |= (m_MousePosition - m_LastMousePosition).sqrMagnitude > 0.0f;
            shouldActivate |= InputManagerGlobal.Instance.SingleClickDown || InputManagerGlobal.Instance.SingleClickLeft || InputManagerGlobal.Instance.SingleClickRight || InputManagerGlobal.Instance.SingleClickUp;
            shouldActivate |= Input.GetMouseButtonDown(0);
            return shouldActivate;
        }

        /// <summary>
        /// See BaseInputModule.
        /// </summary>
        public override void UpdateModule()
        {
            // Shifting one sample per frame keeps the delta to a single update.
            m_LastMousePosition = m_MousePosition;
            m_MousePosition = Input.mousePosition;
        }

        /// <summary>
        /// Once in Mouse mode it stays there, and only a move event switches back. The switch needs
        /// a clickable object under the pointer plus motion, a press or a release. It clears the
        /// selection so that no keyboard highlight remains.
        /// </summary>
        private bool UseMouse(bool pressed, bool released, PointerEventData pointerData)
        {
            if (m_CurrentInputMode == InputMode.Mouse)
                return true;

            bool willUseMouseInput = ExecuteEvents.GetEventHandler<IPointerClickHandler>(pointerData.pointerCurrentRaycast.gameObject) != null; // canvas raycast hit

            if (willUseMouseInput)
            {
                if (pointerData.IsPointerMoving() || pressed || released)
                {
                    m_CurrentInputMode = InputMode.Mouse;
                    eventSystem.SetSelectedGameObject(null, pointerData);
                }
            }

            return m_CurrentInputMode == InputMode.Mouse;
        }

        /// <summary>
        /// Mouse disables submit and cancel; Buttons restores them.
        /// </summary>
        private enum InputMode
        {
            Mouse,
            Buttons
        }
    }
}
