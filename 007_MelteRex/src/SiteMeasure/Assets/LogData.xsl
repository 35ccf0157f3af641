<?xml version="1.0" encoding="utf-8"?>
<!-- The job log page: HtmlTransform writes the selected records of the job's log under a log root,
     one element per record (its tag) with the record's values as attributes (T, TUO and the codes of
     LogTools); this lists each record with its values. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes" />
  <xsl:template match="/log">
    <html>
      <head>
        <meta charset="utf-8" />
        <title>Log</title>
      </head>
      <body>
        <table border="1">
          <xsl:for-each select="*">
            <tr>
              <th><xsl:value-of select="name()" /></th>
              <xsl:for-each select="@*">
                <td><xsl:value-of select="name()" />: <xsl:value-of select="." /></td>
              </xsl:for-each>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
