/*
 * Moves a value in even steps between a start and an end value on a thread-pool thread. Each step
 * is reported through callbacks and the ValueChanged event on the synchronization context that was
 * current when the instance was built. Increase and Decrease first call Break with the opposite
 * direction, which stops any run going the other way and clears the flag that would stop the new
 * run. Each run then waits its configured delay in 100 ms ticks and steps _count up to MaxCounts
 * or down to zero. _count, currentValue and prevent are plain fields read and written by both the
 * caller's thread and the worker.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace System
{
    public class Delay
    {
        #region "Attr/Prop: "

        /// <summary>
        /// Stop flag, read by the running worker on every wait tick and every step. A run ends when
        /// this equals its own direction: Prevent.Decrease stops a Decrease run and
        /// Prevent.Increase stops an Increase run. Break is the only method that sets it to a
        /// direction.
        /// </summary>
        private Prevent prevent;
        /// <summary>
        /// Value reported by the next step. It starts at the start value and moves by _steps per
        /// step, so after a full Increase from 0 to 100 at Speed 75 it reads 100 (0 + 25 × 4).
        /// </summary>
        private double currentValue;
        private double _steps;

        /// <summary>
        /// Created with the instance, so it captures the SynchronizationContext current on the
        /// constructing thread. Every Post from a worker runs onDo, ValueChanged and onFin there,
        /// or on the thread pool when there was no context.
        /// </summary>
        private AsyncOperation asyncOps = AsyncOperationManager.CreateOperation(null);

        private int _speed = 75;
        private double _startvalue = 0;
        private double _endvalue = 100;
        /// <summary>
        /// Steps taken so far: Increase counts it up to _maxcounts and Decrease counts it back down
        /// to 0. Only Reset sets it to zero directly, so a Decrease continues from wherever the
        /// last Increase stopped.
        /// </summary>
        private int _count = 0;
        /// <summary>
        /// Number of steps in a full run, 100 minus Speed: 25 at the default Speed of 75, and 0 at
        /// Speed 100.
        /// </summary>
        private int _maxcounts = 0;
        private Prevent _isprocessing = Prevent.None;
        private DelayTime _waiting = new DelayTime(0, 0);

        public event EventHandler<DelayEventArgs> ValueChanged;

        public event EventHandler<PreventEventArgs> OnPrevent;

        public int Speed
        {
            get
            {
                return _speed;
            }
            set
            {
                // The range is 0 to 100 inclusive; outside it an exception is thrown and neither
                // field changes. _steps is not recomputed here, but the Steps getter and every run
                // recompute it.
                if (value > 100 || value < 0)
                    throw new Exception(@"Der Speed-Wert kann nicht unter 0 und nicht über 100 liegen");
                _speed = value;
                _maxcounts = 100 - _speed;
            }
        }

        public double Steps
        {
            get
            {
                var min = new[] { _startvalue, _endvalue }.Min();
                var max = new[] { _startvalue, _endvalue }.Max();

                // Spreads the absolute span over (100 − Speed) steps, so start may be above end.
                // At Speed 100 the divisor is 1, so it never divides by zero. Example: start 0,
                // end 100, Speed 75 gives 100 / 25 = 4.
                _steps = (max - min) / (_speed < 100 ? 100 - _speed : 1);
                return _steps;
            }
        }

        public double StartValue
        {
            get
            {
                return _startvalue;
            }
            set
            {
                _startvalue = value;
                // Setting the start also moves currentValue back to it, while _count is kept.
                currentValue = _startvalue;


                var min = new[] { _startvalue, _endvalue }.Min();
                var max = new[] { _startvalue, _endvalue }.Max();
                _steps = (max - min) / (_speed < 100 ? 100 - _speed : 1);
            }
        }

        public double EndValue
        {
            get
            {
                return _endvalue;
            }
            set
            {
                _endvalue = value;

                var min = new[] { _startvalue, _endvalue }.Min();
                var max = new[] { _startvalue, _endvalue }.Max();

                _steps = (max - min) / (_speed < 100 ? 100 - _speed : 1);
            }
        }

        public int Count
        {
            get
            {
                return _count;
            }
        }

        public int MaxCounts
        {
            get
            {
                _maxcounts = 100 - _speed;
                return _maxcounts;
            }
        }

        /// <summary>
        /// Direction of the run in progress. Break sets it to the direction about to start, each
        /// step sets it again, and a run that reaches its end sets it to None. A run stopped by the
        /// flag returns without touching it, leaving what the stopping Break set.
        /// </summary>
        [Browsable(false)]
        public Prevent IsProcessing
        {
            get
            {
                return _isprocessing;
            }
        }

        /// <summary>
        /// Delays in seconds before a run starts stepping. The worker converts them to milliseconds
        /// and waits in 100 ms ticks, so 0.25 s runs three ticks (250, 150, 50), about 300 ms.
        /// </summary>
        public DelayTime Waiting
        {
            get
            {
                return _waiting;
            }
            set
            {
                _waiting = value;
            }
        }

        #endregion

        /// <summary>
        /// Defaults to 0 to 100 at Speed 75 with no wait, giving 25 steps of 4. currentValue keeps
        /// its default of 0, which matches the start.
        /// </summary>
        public Delay()
        {
            prevent = Prevent.None;
            _startvalue = 0;
            _endvalue = 100;

            _waiting = new DelayTime(0, 0);
            _speed = 75;
            _maxcounts = 100 - _speed;
            var min = new[] { _startvalue, _endvalue }.Min();
            var max = new[] { _startvalue, _endvalue }.Max();
            _steps = (max - min) / (_speed < 100 ? 100 - _speed : 1);
        }


        /// <summary>
        /// Speed (75) and Waiting (no delay) keep their field initializer values.
        /// </summary>
        public Delay(double startvalue, double endvalue)
        {
            prevent = Prevent.None;


            _startvalue = startvalue;
            currentValue = _startvalue;
            _endvalue = endvalue;

            _maxcounts = 100 - _speed;
            var min = new[] { _startvalue, _endvalue }.Min();
            var max = new[] { _startvalue, _endvalue }.Max();
            _steps = (max - min) / (_speed < 100 ? 100 - _speed : 1);
        }

        /// <summary>
        /// wait_increase and wait_decrease are in seconds, as in Waiting.
        /// </summary>
        public Delay(double wait_increase, double wait_decrease, int speed, double startvalue, double endvalue)
        {
            prevent = Prevent.None;

            _speed = speed;
            _waiting = new DelayTime(wait_increase, wait_decrease);
            _startvalue = startvalue;
            currentValue = _startvalue;
            _endvalue = endvalue;

            _maxcounts = 100 - _speed;
            var min = new[] { _startvalue, _endvalue }.Min();
            var max = new[] { _startvalue, _endvalue }.Max();
            _steps = (max - min) / (_speed < 100 ? 100 - _speed : 1);
        }

        [Browsable(false)]
        public struct DelayTime
        {
            public double Increase { get; set; }
            public double Decrease { get; set; }

            public DelayTime(double increase, double decrease)
            {
                Increase = increase;
                Decrease = decrease;
            }

            public override string ToString()
            {
                return $"Increase: {Increase}, Decrease: {Decrease}";
            }
        }

        /// <summary>
        /// Serves both as a direction (None, Increase, Decrease) and as the stop flag, where a
        /// value stops the run of that same direction.
        /// </summary>
        public enum Prevent
        {
            None,
            Increase,
            Decrease
        }

        /// <summary>
        /// Steps the value back down from the current count toward the start value and returns at
        /// once, while the work runs on a pool thread. Break(Prevent.Increase) comes first, so a
        /// running Increase stops at its next check. It also overwrites any Prevent.Decrease left
        /// by an earlier Increase call, which would otherwise stop this run immediately.
        /// </summary>
        public void Decrease(Action<double, double> onDo = null, Action<double, double> onFin = null)
        {
            Break(Prevent.Increase);

            ThreadPool.QueueUserWorkItem(state =>
            {
                var min = new[] { _startvalue, _endvalue }.Min();
                var max = new[] { _startvalue, _endvalue }.Max();
                double wait = _waiting.Decrease * 1000;

                // Recomputed on the worker, so changes to start, end or Speed made before the run
                // starts take effect.
                _steps = (max - min) / (_speed < 100 ? 100 - _speed : 1);

                while (wait > 0)
                {
                    if (prevent == Prevent.Decrease)
                    {
                        OnPrevent?.Invoke(this, new PreventEventArgs(currentValue, Prevent.Decrease));
                        return;
                    }
                    wait -= 100;
                    Thread.Sleep(100);
                }

                // Checked again after the wait, so a Break that arrives during the last tick still
                // stops the run before any step is posted.
                if (prevent == Prevent.Decrease)
                {
                    OnPrevent?.Invoke(this, new PreventEventArgs(currentValue, Prevent.Decrease));
                    return;
                }

                // Counts down from the current _count, so after a full Increase at Speed 75 this
                // posts 25 steps. If _count is already 0, only onFin is posted.
                while (_count > 0)
                {
                    if (prevent == Prevent.Decrease)
                    {
                        OnPrevent?.Invoke(this, new PreventEventArgs(currentValue, Prevent.Decrease));
                        return;
                    }
                    _isprocessing = Prevent.Decrease;

                    Thread.Sleep(10);
                    // The posted callbacks may run later, so they get this step's values.
                    double value = currentValue, steps = _steps;
                    int count = _count;
                    Prevent direction = prevent;
                    asyncOps.Post(s => { onDo?.Invoke(value, steps); }, null);
                    asyncOps.Post(x => { ValueChanged?.Invoke(this, new DelayEventArgs(value, steps, count, direction)); }, null);
                    // The value moves after the posts, so each report carries the value before
                    // this step. Starting from 100 with steps of 4, the reports are 100, 96, …, 4
                    // and currentValue ends at 0.
                    currentValue -= _steps;
                    _count -= 1;
                }
                // A run stopped by Break returns earlier, so onFin and the reset to None happen
                // only for a run that reached its end. onFin gets the start value, not
                // currentValue.
                asyncOps.Post(y => { onFin?.Invoke(_startvalue, _steps); }, null);
                _isprocessing = Prevent.None;
            });
        }

        /// <summary>
        /// Same run as Decrease(), but decreaseTo first becomes the new start value. The step size
        /// is therefore recomputed over the new span, while the step count still starts from the
        /// current _count.
        /// </summary>
        public void Decrease(double decreaseTo, Action<double, double> onDo = null, Action<double, double> onFin = null)
        {
            Break(Prevent.Increase);

            _startvalue = decreaseTo;

            ThreadPool.QueueUserWorkItem(state =>
            {
                var min = new[] { _startvalue, _endvalue }.Min();
                var max = new[] { _startvalue, _endvalue }.Max();
                double wait = _waiting.Decrease * 1000;

                _steps = (max - min) / (_speed < 100 ? 100 - _speed : 1);

                while (wait > 0)
                {
                    if (prevent == Prevent.Decrease)
                    {
                        OnPrevent?.Invoke(this, new PreventEventArgs(currentValue, Prevent.Decrease));
                        return;
                    }
                    wait -= 100;
                    Thread.Sleep(100);
                }

                if (prevent == Prevent.Decrease)
                {
                    OnPrevent?.Invoke(this, new PreventEventArgs(currentValue, Prevent.Decrease));
                    return;
                }

                while (_count > 0)
                {
                    if (prevent == Prevent.Decrease)
                    {
                        OnPrevent?.Invoke(this, new PreventEventArgs(currentValue, Prevent.Decrease));
                        return;
                    }
                    _isprocessing = Prevent.Decrease;

                    Thread.Sleep(10);
                    // The posted callbacks may run later, so they get this step's values.
                    double value = currentValue, steps = _steps;
                    int count = _count;
                    Prevent direction = prevent;
                    asyncOps.Post(s => { onDo?.Invoke(value, steps); }, null);
                    asyncOps.Post(x => { ValueChanged?.Invoke(this, new DelayEventArgs(value, steps, count, direction)); }, null);
                    currentValue -= _steps;
                    _count -= 1;
                }
                asyncOps.Post(y => { onFin?.Invoke(_startvalue, _steps); }, null);
                _isprocessing = Prevent.None;
            });
        }

        /// <summary>
        /// Steps the value up from the current count until _count reaches MaxCounts, mirroring
        /// Decrease. Break(Prevent.Decrease) stops a running Decrease and clears any Increase stop
        /// flag before the pool thread starts.
        /// </summary>
        public void Increase(Action<double, double> onDo = null, Action<double, double> onFin = null)
        {
            Break(Prevent.Decrease);

            ThreadPool.QueueUserWorkItem(state =>
            {
                var min = new[] { _startvalue, _endvalue }.Min();
                var max = new[] { _startvalue, _endvalue }.Max();
                double wait = _waiting.Increase * 1000;

                _steps = (max - min) / (_speed < 100 ? 100 - _speed : 1);

                while (wait > 0)
                {
                    if (prevent == Prevent.Increase)
                    {
                        OnPrevent?.Invoke(this, new PreventEventArgs(currentValue, Prevent.Increase));
                        return;
                    }
                    wait -= 100;
                    Thread.Sleep(100);
                }

                if (prevent == Prevent.Increase)
                {
                    OnPrevent?.Invoke(this, new PreventEventArgs(currentValue, Prevent.Increase));
                    return;
                }

                // At Speed 100, _maxcounts is 0 and no step is posted.
                while (_count < _maxcounts)
                {

                    if (prevent == Prevent.Increase)
                    {
                        OnPrevent?.Invoke(this, new PreventEventArgs(currentValue, Prevent.Increase));
                        return;
                    }
                    _isprocessing = Prevent.Increase;

                    Thread.Sleep(10);
                    // The posted callbacks may run later, so they get this step's values.
                    double value = currentValue, steps = _steps;
                    int count = _count;
                    // During an Increase run, prevent holds Prevent.Decrease (set by Break), and
                    // DelayEventArgs turns that back into Increase.
                    Prevent direction = prevent;
                    asyncOps.Post(s => { onDo?.Invoke(value, steps); }, null);
                    asyncOps.Post(x => { ValueChanged?.Invoke(this, new DelayEventArgs(value, steps, count, direction)); }, null);
                    currentValue += _steps;
                    _count += 1;

                }
                // Reports the end value rather than currentValue. Over 0–100 at Speed 75, the last
                // step reported 96 and this reports 100.
                asyncOps.Post(y => { onFin?.Invoke(_endvalue, _steps); }, null);
                _isprocessing = Prevent.None;
            });
        }

        /// <summary>
        /// increaseTo becomes the new end value before the run, so the step size covers start to
        /// increaseTo. _count still starts where it was.
        /// </summary>
        public void Increase(double increaseTo, Action<double, double> onDo = null, Action<double, double> onFin = null)
        {
            Break(Prevent.Decrease);
            _endvalue = increaseTo;

            ThreadPool.QueueUserWorkItem(state =>
            {
                var min = new[] { _startvalue, _endvalue }.Min();
                var max = new[] { _startvalue, _endvalue }.Max();

                double wait = _waiting.Increase * 1000;

                _steps = (max - min) / (_speed < 100 ? 100 - _speed : 1);

                while (wait > 0)
                {
                    if (prevent == Prevent.Increase)
                    {
                        OnPrevent?.Invoke(this, new PreventEventArgs(currentValue, Prevent.Increase));
                        return;
                    }
                    wait -= 100;
                    Thread.Sleep(100);
                }

                if (prevent == Prevent.Increase)
                {
                    OnPrevent?.Invoke(this, new PreventEventArgs(currentValue, Prevent.Increase));
                    return;
                }

                while (_count < _maxcounts)
                {

                    if (prevent == Prevent.Increase)
                    {
                        OnPrevent?.Invoke(this, new PreventEventArgs(currentValue, Prevent.Increase));
                        return;
                    }
                    _isprocessing = Prevent.Increase;

                    Thread.Sleep(10);
                    // The posted callbacks may run later, so they get this step's values.
                    double value = currentValue, steps = _steps;
                    int count = _count;
                    Prevent direction = prevent;
                    asyncOps.Post(s => { onDo?.Invoke(value, steps); }, null);
                    asyncOps.Post(x => { ValueChanged?.Invoke(this, new DelayEventArgs(value, steps, count, direction)); }, null);
                    currentValue += _steps;
                    _count += 1;

                }
                asyncOps.Post(y => { onFin?.Invoke(_endvalue, _steps); }, null);
                _isprocessing = Prevent.None;
            });
        }

        /// <summary>
        /// Starts over with new values. It clears the stop flag, moves currentValue to the start
        /// and _count to 0, keeps the current Speed, and recomputes MaxCounts and the step size.
        /// </summary>
        public void Reset(double wait_increase, double wait_decrease, double startvalue, double endvalue)
        {
            prevent = Prevent.None;

            _waiting = new DelayTime(wait_increase, wait_decrease);
            _endvalue = endvalue;
            _startvalue = startvalue;
            currentValue = _startvalue;
            _count = 0;

            _maxcounts = 100 - _speed;
            var min = new[] { _startvalue, _endvalue }.Min();
            var max = new[] { _startvalue, _endvalue }.Max();
            _steps = (max - min) / (_speed < 100 ? 100 - _speed : 1);
        }

        /// <summary>
        /// Same as the other Reset, but it also replaces Speed before MaxCounts and the step size
        /// are recomputed.
        /// </summary>
        public void Reset(double wait_increase, double wait_decrease, double startvalue, double endvalue, int speed)
        {
            prevent = Prevent.None;

            _waiting = new DelayTime(wait_increase, wait_decrease);
            _endvalue = endvalue;
            _startvalue = startvalue;
            _speed = speed;
            currentValue = _startvalue;
            _count = 0;

            _maxcounts = 100 - _speed;
            var min = new[] { _startvalue, _endvalue }.Min();
            var max = new[] { _startvalue, _endvalue }.Max();
            _steps = (max - min) / (_speed < 100 ? 100 - _speed : 1);
        }

        /// <summary>
        /// Sets the stop flag to prevention, which stops a run of that direction at its next check,
        /// and marks the opposite direction as processing. Passing None clears the flag and marks
        /// Decrease as processing.
        /// </summary>
        public void Break(Prevent prevention)
        {
            prevent = prevention;
            _isprocessing = prevention == Prevent.Decrease ? Prevent.Increase : Prevent.Decrease;
        }

        /// <summary>
        /// Divides a given span by the same divisor as the step size. At Speed 75, GetSteps(50) is
        /// 2.
        /// </summary>
        public double GetSteps(double zerotohundred)
        {
            return zerotohundred / (_speed < 100 ? 100 - _speed : 1);
        }

        /// <summary>
        /// Lists every public property as "Name: value", one per line, by reflection. Reading Steps
        /// and MaxCounts this way also rewrites their backing fields.
        /// </summary>
        public override string ToString() => string.Join("\n", GetType().GetProperties().Select(prop => prop.Name + ": " + prop.GetValue(this)?.ToString()));

    }

    public class PreventEventArgs : EventArgs
    {
        public double CurrentValue { get; }

        public Delay.Prevent Prevent { get; }

        public PreventEventArgs(double currentvalue, Delay.Prevent prevent)
        {
            CurrentValue = currentvalue;
            // Inverts the flag it is given. A Decrease run stopped by Prevent.Decrease (set by
            // Increase) reports Prevent.Increase, the direction that took over.
            Prevent = prevent == Delay.Prevent.Decrease ? Delay.Prevent.Increase : Delay.Prevent.Decrease;
        }
    }

    public class DelayEventArgs : EventArgs
    {
        public double CurrentValue { get; }

        public double Step { get; }

        public int CurrentCount { get; }

        public Delay.Prevent Direction { get; }

        public DelayEventArgs(double currentvalue, double step, int currentcount, Delay.Prevent direction)
        {
            CurrentValue = currentvalue;
            CurrentCount = currentcount;
            Step = step;
            // Inverts the stop flag captured at the step. During Increase that flag is
            // Prevent.Decrease, so Direction reads Increase, and the reverse holds during
            // Decrease.
            Direction = direction == Delay.Prevent.Decrease ? Delay.Prevent.Increase : Delay.Prevent.Decrease;
        }
    }
}
