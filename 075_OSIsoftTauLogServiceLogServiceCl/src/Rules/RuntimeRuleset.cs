/*
 * Turns one Ruleset configuration into callable rules. It loads the named assembly, hashes its
 * file with SHA-512 and compares the result with the configured hash. If they match, it creates
 * the rules class and binds each configured rule name to a public method taking (object, double).
 * Consistent tells RuleEngine whether the result is usable. Execute calls the bound methods in
 * configuration order and returns the action of the first one that returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.Tau.LogService.Contracts;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;


namespace OSIsoft.Tau.LogService.LogServiceClient.Rules
{
    //
    // Rule Method Pointer
    //
    public class RuntimeRule
    {
        /// <summary>
        /// Invoked on the ruleset's class instance; it must return bool, because Execute casts the
        /// result.
        /// </summary>
        public MethodInfo RuleMethod { get; set; }
        public string Action { get; set; }
    }

    public class RuntimeRuleset
    {
        /// <summary>
        /// The parameter signature a rule method must have to be bound: (object message, double
        /// currentRate).
        /// </summary>
        private Type[] _rulesig = new Type[] { typeof(object), typeof(double) };
        private Assembly _assembly;
        private Object _class;
        private List<RuntimeRule> _ruleMethods;

        public RuntimeRuleset(Ruleset setConfig)
        {
            // A null config leaves every field null. Consistent then returns false at the
            // _assembly check, before it reads _ruleMethods.
            if (setConfig != null)
            {
                try
                {
                    using (SHA512Cng sha = new SHA512Cng())
                    {
                        _ruleMethods = new List<RuntimeRule>();

                        _assembly = Assembly.Load(setConfig.AssemblyQName);

                        string module = _assembly.ManifestModule.Name;

                        FileStream hashfile = _assembly.GetFile(module) ?? File.OpenRead(_assembly.Location); // Mono: GetFile skips the manifest module

                        // The whole module file is hashed, so any change to the assembly bytes
                        // breaks the match.
                        byte[] hashbytes = sha.ComputeHash(hashfile);

                        hashfile.Close();

                        // This needs an exact byte-for-byte match. On a mismatch _assembly is
                        // cleared so Consistent fails; a null Hash throws ArgumentNullException,
                        // which the ArgumentException handler catches.
                        if (setConfig.Hash.SequenceEqual(hashbytes))
                        {
                            Type classType = _assembly.GetType(setConfig.RulesClass);
                            if (classType != null)
                            {
                                // Requires a public parameterless constructor on the rules class.
                                _class = Activator.CreateInstance(classType);
                                foreach (var rule in setConfig.Rules)
                                {
                                    RuntimeRule rr = new RuntimeRule();
                                    // GetMethod with a type array finds only public methods with
                                    // exactly this signature. Names that don't resolve are
                                    // skipped, so the other rules can still load.
                                    rr.RuleMethod = classType.GetMethod(rule.Name, _rulesig);
                                    if (rr.RuleMethod != null)
                                    {
                                        rr.Action = rule.Action;
                                        _ruleMethods.Add(rr);
                                    }
                                }
                            }
                            else
                            {
                                _class = null;
                            }
                        }
                        else
                        {
                            _assembly = null;
                            _class = null;
                        }
                    }

                }
                catch (FileNotFoundException)
                {
                    // If the assembly cannot be loaded or read, both fields are cleared. The
                    // handlers below clear only _class. Either way Consistent returns false.
                    _assembly = null;
                    _class = null;
                }
                catch (FileLoadException)
                {
                    _assembly = null;
                    _class = null;
                }
                catch (BadImageFormatException)
                {
                    _assembly = null;
                    _class = null;
                }
                catch (ArgumentException)
                {
                    _class = null;
                }
                catch (NotSupportedException)
                {
                    _class = null;
                }
                catch (TypeLoadException)
                {
                    _class = null;
                }
            }
        }

        public bool Consistent()
        {
            // Consistent needs a loaded assembly, a class instance and at least one bound rule
            // method.
            return                     
                    (_assembly != null) &&
                    (_class != null) &&
                    (_ruleMethods.Count > 0);
        }

        public bool Execute(object message, double currentRate, out string action)
        {
            // this will prepare the arguments
            object[] args = new object[2] { message, currentRate };
            
            try
            {
                // The same args array is passed to every rule. An exception thrown inside a rule
                // arrives as a TargetInvocationException, which the handlers here do not catch.
                foreach (RuntimeRule ri in _ruleMethods)
                {
                    bool triggered = (bool)ri.RuleMethod.Invoke(_class, args);
                    if (triggered)
                    {
                        action = ri.Action;
                        return true;
                    }
                }
                action = string.Empty;
                return false;
            }
            catch (FileNotFoundException)
            {
                // A file or load failure during invocation counts as not triggered, with an empty
                // action.
                action = string.Empty;
                return false;
            }
            catch (FileLoadException)
            {
                action = string.Empty;
                return false;
            }
        }
    }
}
