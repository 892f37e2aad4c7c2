namespace OSIsoft.Tau.LogService.Contracts
{
    using System.Runtime.Serialization;

    /// <summary>
    /// One validation rule of a <see cref="Ruleset"/>: the rule method to run and the action taken when it triggers.
    /// </summary>
    public class Rule
    {
        /// <summary>
        /// Gets or sets the name of the rule method, a public method (object message, double rate) returning bool
        /// of the ruleset's class.
        /// </summary>
        [DataMember(Name = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the action taken when the rule triggers, for example "block".
        /// </summary>
        [DataMember(Name = "Action")]
        public string Action { get; set; }
    }
}
