namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// A command played on the view; Execute returns how long it takes.
    /// </summary>
    public class OutputCommand : SerializableObject
    {
        public OutputCommand()
        {
        }

        public OutputCommand(int tick)
        {
            this.tick = tick;
        }

        public int tick { get; set; }

        public CommandState state { get; set; }

        public float Invoke(View view)
        {
            state = CommandState.EXECUTED;
            return Execute(view);
        }

        protected virtual float Execute(View view)
        {
            return 0;
        }
    }
}
