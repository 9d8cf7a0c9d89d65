<?xml version="1.0" encoding="utf-8"?>
<!-- GetResultXml の ArticleDataSet をタイトルと著者の一覧にします。 -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
	<xsl:output method="html" encoding="utf-8" />
	<xsl:template match="/ArticleDataSet">
		<ul>
			<xsl:for-each select="Table">
				<li><xsl:value-of select="title" />（<xsl:value-of select="author" />）</li>
			</xsl:for-each>
		</ul>
	</xsl:template>
</xsl:stylesheet>
