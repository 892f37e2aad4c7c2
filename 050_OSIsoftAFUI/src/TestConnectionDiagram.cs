/*
 * Declares TestConnectionDiagram, a public interface with no members.
 */
using System;
using System.Drawing;

namespace OSIsoft.AF.UI
{
    public interface TestConnectionDiagram
    {
    }
}
