/*
 * Carries the state of one running test: the wiring image, the task, the running points, the
 * channels for the unit under test, the standard and an optional second output, plus the lists
 * that collect results. RunningState changes are announced through OnRunningStateChanged, which is
 * raised only when the value actually changes. Process results live in a list created with the
 * object, and contact results in a two-slot array that callers fill;
 * ConvertToContactResultPointLists turns whichever slots are filled into TResultContactPointList
 * items.
 */
using System.Collections.Generic;

using VALDENOR.Module.Base;
using VALDENOR.Documenting.Base;
using System.Drawing;
using VALDENOR.Documenting.Common;

namespace VALDENOR.Documenting.Base
{
    /// <summary>
    /// 運轉資訊
    /// </summary>
    public class TRunningInfo
    {
        /// <summary>
        /// Backing delegate for the event; the explicit add and remove accessors combine handlers
        /// into it, and the RunningState setter invokes it.
        /// </summary>
        private OnRunningStateChangedEventHandler _onRunningStateChanged = null;

        private Image _connectionGraph;         // 布線圖
        private TTask _task;                    // 任務
        private TRunningPointList _runningPointList;    // 運轉測試點

        private RunningState _runningState = RunningState.None;

        private IChannel _inputCH;              // 受檢件
        private IChannel _outputCH;             // 標準件
        private IChannel _secondOutputCH;      //用來輸出的 - EX: motor output & Power

        private TProcessRunningResultPointList _processRunningResultPointList = new TProcessRunningResultPointList();  //resul tp point list for analysis
        /// <summary>
        /// Both slots start null and nothing in this class fills them; the property exposes the
        /// array itself, so callers write into its slots.
        /// </summary>
        private TContactRunningResultPointList[] _contactRunningResultPointListArray = new TContactRunningResultPointList[2];//1: input, 2: output 

        public event OnRunningStateChangedEventHandler OnRunningStateChanged
        {
            add
            {
                _onRunningStateChanged += value;
            }

            remove
            {
                _onRunningStateChanged -= value;
            }
        }

        /// <summary>
        /// 運轉狀態
        /// </summary>
        public RunningState RunningState
        {
            get => _runningState;
            set
            {
                // Assigning the current state again does nothing, so handlers are not called for
                // repeats; a new TRunningInfo starts at None and no constructor sets the state.
                if (_runningState == value) return;

                // The field is updated before handlers run, so a handler reading RunningState sees
                // the new value, which is also passed as its argument.
                _runningState = value;
                if (_onRunningStateChanged != null)
                    _onRunningStateChanged(_runningState);
            }
        }

        /// <summary>
        /// 布線圖
        /// </summary>
        public Image ConnectionGraph
        {
            get => _connectionGraph;
            set => _connectionGraph = value;
        }
        
        /// <summary>
        /// 任務
        /// </summary>
        public TTask Task
        {
            get => _task;
            set => _task = value;
        }

        /// <summary>
        /// 運轉測試點
        /// </summary>
        public TRunningPointList RunningPointList
        {
            get => _runningPointList;
            set => _runningPointList = value;
        }

        /// <summary>
        /// 受檢件通道
        /// </summary>
        public IChannel InputCH
        {
            get => _inputCH;
            set => _inputCH = value;
        }

        /// <summary>
        /// 標準件通到
        /// </summary>
        public IChannel OutputCH
        {
            get => _outputCH;
            set => _outputCH = value;
        }

        public IChannel SecondOutputCH
        {
            get => _secondOutputCH;
            set => _secondOutputCH = value;
        }

        /// <summary>
        /// Store processing result -- range
        /// </summary>
        public TProcessRunningResultPointList ProcessRunningResultPointList
        {
            get
            {
                // No setter: the list created with the object is the only one, and callers work on
                // that instance through this reference.
                return _processRunningResultPointList;
            }
        }

        public TContactRunningResultPointList[] ContactRunningResultPointListArray
        {
            get { return _contactRunningResultPointListArray; }
        }

        /// <summary>
        /// 新增建構子
        /// </summary>
        /// <param name="connectionGraph">布線圖</param>
        /// <param name="task">任務</param>
        /// <param name="pointList">運轉測試點</param>
        /// <param name="input">受檢件通道</param>
        /// <param name="output">標準件通道</param>
        public TRunningInfo(Image connectionGraph, TTask task, TRunningPointList pointList, IChannel input, IChannel output)
        {
            ConnectionGraph = connectionGraph;
            Task = task;
            RunningPointList = pointList;
            InputCH = input;
            OutputCH = output;
            // The second output is left null here; only the six-argument constructor sets it.
            SecondOutputCH = null;
        }

        /// <summary>
        /// 新增建構子, 給直流馬達使用
        /// </summary>
        /// <param name="secondOutput">備用通道</param>
        public TRunningInfo(Image connectionGraph, TTask task, TRunningPointList pointList, IChannel input, IChannel output, IChannel secondOutput)
        {
            ConnectionGraph = connectionGraph;
            Task = task;
            RunningPointList = pointList;
            InputCH = input;
            OutputCH = output;
            SecondOutputCH = secondOutput;
        }

        public List<TResultContactPointList> ConvertToContactResultPointLists()
        {
            // Capacity 2 matches the two array slots; the result can hold fewer, and is empty when
            // no slot is filled.
            List<TResultContactPointList> lst = new List<TResultContactPointList>(2);
            if(ContactRunningResultPointListArray != null)
            {
                foreach(TContactRunningResultPointList item in ContactRunningResultPointListArray)
                {
                    // Unfilled slots are skipped, and so is a slot whose conversion returns null,
                    // so the result never contains null.
                    if (item == null) continue;

                    TResultContactPointList crpls = item.ConvertToContactResultPointList();
                    if (crpls != null) lst.Add(crpls);
                }
            }
            return lst;
        }
    }
}
