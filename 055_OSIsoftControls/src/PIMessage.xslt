<?xml version="1.0" encoding="utf-8"?>
<!--
  Turns the message subsystem's XML output (pimsgss -fx -oa: a PIMessages element holding one Message
  element a message, its fields as attributes and its text as content) into the XML form of
  ObservableCollection<MessageEntry> that PIMessage.TransformXML reads with XmlSerializer.
  Empty fields are left out, so nullable members stay null.
-->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" encoding="utf-8" />

  <xsl:template match="/">
    <ArrayOfMessageEntry>
      <xsl:apply-templates select="PIMessages/Message" />
    </ArrayOfMessageEntry>
  </xsl:template>

  <xsl:template match="Message">
    <MessageEntry>
      <xsl:call-template name="field"><xsl:with-param name="name" select="'ID'" /><xsl:with-param name="value" select="@ID" /></xsl:call-template>
      <xsl:call-template name="field"><xsl:with-param name="name" select="'TimeStamp'" /><xsl:with-param name="value" select="@Time" /></xsl:call-template>
      <xsl:call-template name="field"><xsl:with-param name="name" select="'Message'" /><xsl:with-param name="value" select="." /></xsl:call-template>
      <xsl:call-template name="field"><xsl:with-param name="name" select="'ProgramName'" /><xsl:with-param name="value" select="@Program" /></xsl:call-template>
      <xsl:call-template name="field"><xsl:with-param name="name" select="'Category'" /><xsl:with-param name="value" select="@Category" /></xsl:call-template>
      <xsl:call-template name="field"><xsl:with-param name="name" select="'Severity'" /><xsl:with-param name="value" select="@Severity" /></xsl:call-template>
      <xsl:call-template name="field"><xsl:with-param name="name" select="'OriginatingHost'" /><xsl:with-param name="value" select="@OriginatingHost" /></xsl:call-template>
      <xsl:call-template name="field"><xsl:with-param name="name" select="'OriginatingOSUser'" /><xsl:with-param name="value" select="@OriginatingOSUser" /></xsl:call-template>
      <xsl:call-template name="field"><xsl:with-param name="name" select="'OriginatingPIUser'" /><xsl:with-param name="value" select="@OriginatingPIUser" /></xsl:call-template>
      <xsl:call-template name="field"><xsl:with-param name="name" select="'ProcessID'" /><xsl:with-param name="value" select="@ProcessID" /></xsl:call-template>
      <xsl:call-template name="field"><xsl:with-param name="name" select="'Priority'" /><xsl:with-param name="value" select="@Priority" /></xsl:call-template>
      <xsl:call-template name="field"><xsl:with-param name="name" select="'ProcessHost'" /><xsl:with-param name="value" select="@ProcessHost" /></xsl:call-template>
      <xsl:call-template name="field"><xsl:with-param name="name" select="'ProcessOSUser'" /><xsl:with-param name="value" select="@ProcessOSUser" /></xsl:call-template>
      <xsl:call-template name="field"><xsl:with-param name="name" select="'ProcessPIUser'" /><xsl:with-param name="value" select="@ProcessPIUser" /></xsl:call-template>
      <xsl:call-template name="field"><xsl:with-param name="name" select="'Source1'" /><xsl:with-param name="value" select="@Source1" /></xsl:call-template>
      <xsl:call-template name="field"><xsl:with-param name="name" select="'Source2'" /><xsl:with-param name="value" select="@Source2" /></xsl:call-template>
      <xsl:call-template name="field"><xsl:with-param name="name" select="'Source3'" /><xsl:with-param name="value" select="@Source3" /></xsl:call-template>
    </MessageEntry>
  </xsl:template>

  <xsl:template name="field">
    <xsl:param name="name" />
    <xsl:param name="value" />
    <xsl:if test="string($value) != ''">
      <xsl:element name="{$name}"><xsl:value-of select="$value" /></xsl:element>
    </xsl:if>
  </xsl:template>
</xsl:stylesheet>
