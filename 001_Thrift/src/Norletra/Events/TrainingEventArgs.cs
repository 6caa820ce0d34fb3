using System;

namespace Norletra.Events
{
    /// <summary>
    /// Sent with TrainingManager.StepChanged: the training step just left and the one entered. A side
    /// with no step holds an empty step (key "").
    /// </summary>
    public class TrainingEventArgs : EventArgs
    {
        public TrainingStep oldStep;
        public TrainingStep newStep;

        public TrainingEventArgs(TrainingStep oldStep, TrainingStep newStep)
        {
            this.oldStep = oldStep;
            this.newStep = newStep;
        }
    }
}
