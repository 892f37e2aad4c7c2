using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace OSIsoft.AN.PerformanceEquation.Parse
{
    /// <summary>
    /// Similar to <see cref="PEAnnotations"/>, except that it is specific
    /// to one expression.
    /// </summary>
    internal interface IPEExpressionAnnotations
    {
        /// <summary>
        /// Returns the number of annotations in the collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets the value of an annotation. 
        /// </summary>
        /// <param name="name">
        /// The name of the annotation.
        /// </param>
        /// <returns>
        /// The value of the annotation (string).
        /// </returns>
        string GetAnnotation(string name, Boolean isAnnotationValidated = true);

        /// <summary>
        /// Sets the value of an annotation. 
        /// </summary>
        /// <param name="name">
        /// The name of the annotation.
        /// </param>
        /// <param name="value">
        /// The value of the annotation (string).
        /// </param>
        /// <param name="internalAnnotation">
        /// Optional. If true, this annotation will not be persisted to AF.  It will be
        /// persisted as part of copy/paste operations.  Default is false.
        /// </param>
        /// <param name="isAnnotationValidated">
        /// Optional.  If true, the annotation validators will be run against
        /// the new annotation value. Default is true.
        /// </param>
        void SetAnnotation(string name, string value, Boolean internalAnnotation = false, Boolean isAnnotationValidated = true);
        
        /// <summary>
        /// Removes an annotation from the collection. This does not check the
        /// name exists within the collection first. If you wish to do this,
        /// run a count on the number of annotations in the collection before and after 
        /// running the method or run try catch the keynotfound exception.
        /// </summary>
        /// <param name="name">
        /// The name of the annotation to be removed from the collection.
        /// </param>
        void RemoveAnnotation(string name);

        /// <summary>
        /// Creates a copy of an object and all of its annotations in a new
        /// instance.
        /// </summary>
        /// <returns>
        /// The new instance. All annotations set on the instance.
        /// </returns>
        IPEExpressionAnnotations Clone();
    }
}
