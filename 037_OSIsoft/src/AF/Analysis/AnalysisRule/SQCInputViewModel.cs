using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AN;
using OSIsoft.AF.UI;
using OSIsoft.AN.UI;
using System.Collections;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
  /// <summary>
  /// SQC input configuration view model.
  /// </summary>
  internal class SQCInputViewModel
  {
    /// <summary>
    /// Constructs the view model.
    /// </summary>
    public SQCInputViewModel(AFAnalysisRule analysisRule, ObservableCollection<AttributeViewModel> attributes)
    {
      // Create SQCInput definitions
      _inputDefinitions=new List<AFAnalysisRuleInputDefinition>();
      // Definitions are built in InputNames order; the Zip below relies on this order to pair each
      // name with its own definition.
      foreach (var inputName in SQCInputs.InputNames)
      {
        _inputDefinitions.Add(CreateSQCInputDefinition(inputName));
      }

      // Pair the names of SQC inputs with their analysis rule inputs.
      _inputNamesAndInputs=SQCInputs.InputNames.Zip(InputDefinitions, (input, inputDef) => Tuple.Create(input, inputDef)).ToList().AsReadOnly();

      _inputCollectionViewModels=new List<InputCollectionViewModel>();
      // Create InputCollectionViewModels
      foreach (var nameAndInput in _inputNamesAndInputs)
      {
        // Each input gets its own variable view model bound to the same attribute collection and
        // rule.
        _inputCollectionViewModels.Add(new InputCollectionViewModel(nameAndInput.Item1, nameAndInput.Item2, CreateVariable(nameAndInput.Item2, attributes, analysisRule)));

      }
    }

    /// <summary>
    /// Wrapper around the target attributes of event frame or element the analysis rule is associated with.
    /// </summary>
    public static ObservableCollection<AttributeViewModel> CreateAttributesCollection(AFObject target)
    {
      return ANVariableViewModelHelper.WrapTargetAttributes(target);
    }

    public static ANVariableViewModel CreateVariable(AFAnalysisRuleInputDefinition inputDefinition, ObservableCollection<AttributeViewModel> attributes, AFAnalysisRule analysisRule)
    {
      return new ANVariableViewModel(attributes, analysisRule, inputDefinition, null, true);

    }
    /// <summary>
    /// Creates fresh view models on every enumeration and does not change
    /// InputCollectionViewModels.
    /// </summary>
    public IEnumerable<InputCollectionViewModel> CreateInputCollectionViewModels(ObservableCollection<AttributeViewModel> attributes, AFAnalysisRule analysisRule)
    {
      foreach (var nameAndInput in _inputNamesAndInputs)
      {
        yield return new InputCollectionViewModel(nameAndInput.Item1, nameAndInput.Item2, CreateVariable(nameAndInput.Item2, attributes, analysisRule));
      }
    }

    /// <summary>
    /// Creates an analysis rule input definition given an SQC input (e.g., CL). 
    /// </summary>
    static AFAnalysisRuleInputDefinition CreateSQCInputDefinition(string sqcInput)
    {
      // Create the friendly name for the SQC inputs.
      var inputFriendlyName=UIResources.ResourceManager.GetString("N_SQCInput_" + sqcInput.ToString() + "_DisplayName")+ ":";

      //Create SQC input definition
      return new AFAnalysisRuleInputDefinition(sqcInput.ToString(), AFAnalysisInputType.DataReference, inputFriendlyName, description: null, isOptional: false);

    }



    /// <summary>
    /// Returns the definitions of all SQC analysis rule inputs.
    /// </summary>
    public IEnumerable<AFAnalysisRuleInputDefinition> InputDefinitions
    {
      get
      {
        return _inputDefinitions;
      }
    }

    /// <summary>
    /// Returns all of the input collection view models.
    /// Setting null is ignored.
    /// </summary>
    public IList<InputCollectionViewModel> InputCollectionViewModels

    {
      get
      {
        return _inputCollectionViewModels;
      }
      set
      {
        if (value!=null)
        {
          _inputCollectionViewModels=value;
        }

      }
    }

    /// <summary>
    /// List of all SQC inputs and their input definitions.
    /// </summary>
    IList<Tuple<string, AFAnalysisRuleInputDefinition>> _inputNamesAndInputs;

    /// <summary>
    /// List of all input definitions.
    /// </summary>
    IList<AFAnalysisRuleInputDefinition> _inputDefinitions;

    IList<InputCollectionViewModel> _inputCollectionViewModels;
  }
}
