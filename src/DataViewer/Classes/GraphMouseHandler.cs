namespace DataViewer.Classes
{
    /// <summary>
    /// Tracks mouse positions on a chart. The left button sets point 1, the right button sets point
    /// 2, and X and Y always follow the latest position.
    /// </summary>
    public class GraphMouseHandler
    {
        protected void Initialize()
        {
            _X = 0;
            _Y = 0;
            _X1 = 0;
            _X2 = 0;
            _Y1 = 0;
            _Y2 = 0;
            _State = eState.Undefined;
        }

        /// <summary>
        /// Public constructor, calls Initialize() to set sane values.
        /// </summary>
        public GraphMouseHandler()
        {
            Initialize();
        }

        /// <summary>
        /// Public method to handle a mouse down event.  This method will
        /// record the location in screen coordinates and set that mouse down
        /// occurred.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="Button"></param>
        public void MouseDown(int x, int y, System.Windows.Forms.MouseButtons Button)
        {
            // Other buttons move no point, but they still set the state to MouseDown.
            if (System.Windows.Forms.MouseButtons.Left == Button)
            {
                _X1 = x;
                _Y1 = y;
            }
            else if (System.Windows.Forms.MouseButtons.Right == Button)
            {
                _X2 = x;
                _Y2 = y;
            }
            _State = eState.MouseDown;

            return;
        }

        /// <summary>
        /// Records the release position into the button's point and clears the down state, so
        /// IsMouseDown turns false.
        /// </summary>
        public void MouseUp(int x, int y, System.Windows.Forms.MouseButtons Button)
        {
            if (System.Windows.Forms.MouseButtons.Left == Button)
            {
                _X1 = x;
                _Y1 = y;
            }
            else if (System.Windows.Forms.MouseButtons.Right == Button)
            {
                _X2 = x;
                _Y2 = y;
            }
            _State = eState.MouseUp;
        }

        /// <summary>
        /// The cursor position always updates, even with no button pressed. The state is never
        /// changed here, so dragging is detected only through MouseDown and MouseUp.
        /// </summary>
        public void MouseMove(int x, int y, System.Windows.Forms.MouseButtons Button)
        {
            _X = x;
            _Y = y;

            if (System.Windows.Forms.MouseButtons.Left == Button)
            {
                // While the left button is held during the move, point 1 follows the cursor; the
                // right button does the same for point 2.
                _X1 = _X = x;
                _Y1 = _Y = y;
            }
            else if (System.Windows.Forms.MouseButtons.Right == Button)
            {
                _X2 = _X = x;
                _Y2 = _Y = y;
            }
        }

        /// <summary>
        /// Several public properties to store the various mouse events.
        /// </summary>
        #region Public Properties
        public int X
        {
            get
            {
                return _X;
            }
        }

        public int Y
        {
            get
            {
                return _Y;
            }
        }

        public int X1
        {
            get
            {
                return _X1;
            }
        }

        public int X2
        {
            get
            {
                return _X2;
            }
        }

        public int Y1
        {
            get
            {
                return _Y1;
            }
        }

        public int Y2
        {
            get
            {
                return _Y2;
            }
        }

        public System.Drawing.Point CursorLocation
        {
            get
            {
                return new System.Drawing.Point(X, Y);
            }
        }

        public System.Drawing.Point Point1
        {
            get
            {
                return new System.Drawing.Point(X1, Y1);
            }
        }

        public System.Drawing.Point Point2
        {
            get
            {
                return new System.Drawing.Point(X2, Y2);
            }
        }

        /// <summary>
        /// Public method to determine if a mouse is being dragged, i.e. mouse
        /// down has occurred but not mouse of yet.  This method is useful in
        /// drawing the rubber band while waiting for the user to release the
        /// mouse button.
        /// </summary>

        public bool IsMouseDown()
        {
            if (eState.MouseDown == _State)
            {
                return true;
            }
            return false;
        }


        #endregion
        /// <summary>
        /// eState contains the values for the MouseHandler state.
        /// These values are used internally by the MouseHandler
        /// to keep track of the process.
        /// </summary>
        #region Protected Members

        protected eState _State { get; set; }
        protected int _X
        {
            get;
            set;
        }

        protected int _Y
        {
            get;
            set;
        }

        protected int _X1
        {
            get;
            set;
        }

        protected int _X2
        {
            get;
            set;
        }

        protected int _Y1
        {
            get;
            set;
        }

        protected int _Y2
        {
            get;
            set;
        }

        /// <summary>
        /// Click is never set by the code shown; the state moves only between Undefined, MouseDown
        /// and MouseUp.
        /// </summary>
        protected enum eState
        {
            Undefined = 0,
            Click,
            MouseDown,
            MouseUp
        };
        #endregion
    }
}
