namespace SYTARA.Mechatronik.MagHyst
{
    partial class DatabaseExtensionForm
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            CancelDatabaseExtensionButton = new System.Windows.Forms.Button();
            extendDatabaseProgressBar = new System.Windows.Forms.ProgressBar();
            databaseExtensionText = new System.Windows.Forms.Label();
            pointsCount = new System.Windows.Forms.Label();
            totalLabel = new System.Windows.Forms.Label();
            convertedLabel = new System.Windows.Forms.Label();
            PointsLabel = new System.Windows.Forms.Label();
            convertedPoints = new System.Windows.Forms.Label();
            elapsedTimeLabel = new System.Windows.Forms.Label();
            remainingTimeLabel = new System.Windows.Forms.Label();
            elapsedTime = new System.Windows.Forms.Label();
            remainingTime = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // CancelDatabaseExtensionButton
            // 
            CancelDatabaseExtensionButton.Location = new System.Drawing.Point(347, 160);
            CancelDatabaseExtensionButton.Name = "CancelDatabaseExtensionButton";
            CancelDatabaseExtensionButton.Size = new System.Drawing.Size(75, 23);
            CancelDatabaseExtensionButton.TabIndex = 0;
            CancelDatabaseExtensionButton.Text = "Cancel";
            CancelDatabaseExtensionButton.UseVisualStyleBackColor = true;
            CancelDatabaseExtensionButton.Click += new System.EventHandler(CancelDatabaseExtensionButton_Click);
            // 
            // extendDatabaseProgressBar
            // 
            extendDatabaseProgressBar.Location = new System.Drawing.Point(12, 103);
            extendDatabaseProgressBar.MarqueeAnimationSpeed = 10;
            extendDatabaseProgressBar.Name = "extendDatabaseProgressBar";
            extendDatabaseProgressBar.Size = new System.Drawing.Size(410, 23);
            extendDatabaseProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            extendDatabaseProgressBar.TabIndex = 1;
            // 
            // databaseExtensionText
            // 
            databaseExtensionText.AutoSize = true;
            databaseExtensionText.Location = new System.Drawing.Point(12, 12);
            databaseExtensionText.MaximumSize = new System.Drawing.Size(400, 0);
            databaseExtensionText.Name = "databaseExtensionText";
            databaseExtensionText.Size = new System.Drawing.Size(304, 13);
            databaseExtensionText.TabIndex = 2;
            databaseExtensionText.Text = "Hier kann ein bisschen Text zur Erläuterung eingebaut werden.";
            // 
            // pointsCount
            // 
            pointsCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            pointsCount.Location = new System.Drawing.Point(80, 63);
            pointsCount.Name = "pointsCount";
            pointsCount.Size = new System.Drawing.Size(100, 13);
            pointsCount.TabIndex = 4;
            pointsCount.Text = "0";
            pointsCount.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // totalLabel
            // 
            totalLabel.AutoSize = true;
            totalLabel.Location = new System.Drawing.Point(12, 63);
            totalLabel.Name = "totalLabel";
            totalLabel.Size = new System.Drawing.Size(27, 13);
            totalLabel.TabIndex = 5;
            totalLabel.Text = "total";
            // 
            // convertedLabel
            // 
            convertedLabel.AutoSize = true;
            convertedLabel.Location = new System.Drawing.Point(12, 81);
            convertedLabel.Name = "convertedLabel";
            convertedLabel.Size = new System.Drawing.Size(55, 13);
            convertedLabel.TabIndex = 6;
            convertedLabel.Text = "converted";
            // 
            // PointsLabel
            // 
            PointsLabel.AutoSize = true;
            PointsLabel.Location = new System.Drawing.Point(77, 44);
            PointsLabel.Name = "PointsLabel";
            PointsLabel.Size = new System.Drawing.Size(103, 13);
            PointsLabel.TabIndex = 8;
            PointsLabel.Text = "Measurement Points";
            PointsLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // convertedPoints
            // 
            convertedPoints.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            convertedPoints.Location = new System.Drawing.Point(80, 81);
            convertedPoints.Name = "convertedPoints";
            convertedPoints.Size = new System.Drawing.Size(100, 13);
            convertedPoints.TabIndex = 10;
            convertedPoints.Text = "0";
            convertedPoints.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // elapsedTimeLabel
            // 
            elapsedTimeLabel.AutoSize = true;
            elapsedTimeLabel.Location = new System.Drawing.Point(12, 135);
            elapsedTimeLabel.Name = "elapsedTimeLabel";
            elapsedTimeLabel.Size = new System.Drawing.Size(74, 13);
            elapsedTimeLabel.TabIndex = 11;
            elapsedTimeLabel.Text = "Elapsed Time:";
            // 
            // remainingTimeLabel
            // 
            remainingTimeLabel.AutoSize = true;
            remainingTimeLabel.Location = new System.Drawing.Point(228, 135);
            remainingTimeLabel.Name = "remainingTimeLabel";
            remainingTimeLabel.Size = new System.Drawing.Size(86, 13);
            remainingTimeLabel.TabIndex = 12;
            remainingTimeLabel.Text = "Remaining Time:";
            // 
            // elapsedTime
            // 
            elapsedTime.AutoSize = true;
            elapsedTime.Location = new System.Drawing.Point(92, 135);
            elapsedTime.Name = "elapsedTime";
            elapsedTime.Size = new System.Drawing.Size(13, 13);
            elapsedTime.TabIndex = 13;
            elapsedTime.Text = "0";
            // 
            // remainingTime
            // 
            remainingTime.AutoSize = true;
            remainingTime.Location = new System.Drawing.Point(320, 135);
            remainingTime.Name = "remainingTime";
            remainingTime.Size = new System.Drawing.Size(13, 13);
            remainingTime.TabIndex = 14;
            remainingTime.Text = "0";
            // 
            // DatabaseExtensionForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(434, 191);
            Controls.Add(remainingTime);
            Controls.Add(elapsedTime);
            Controls.Add(remainingTimeLabel);
            Controls.Add(elapsedTimeLabel);
            Controls.Add(convertedPoints);
            Controls.Add(PointsLabel);
            Controls.Add(convertedLabel);
            Controls.Add(totalLabel);
            Controls.Add(pointsCount);
            Controls.Add(databaseExtensionText);
            Controls.Add(extendDatabaseProgressBar);
            Controls.Add(CancelDatabaseExtensionButton);
            MaximumSize = new System.Drawing.Size(450, 230);
            Name = "DatabaseExtensionForm";
            Text = "Database Extension Form";
            TopMost = true;
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(DatabaseExtensionForm_FormClosing);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button CancelDatabaseExtensionButton;
        private System.Windows.Forms.ProgressBar extendDatabaseProgressBar;
        private System.Windows.Forms.Label databaseExtensionText;
        private System.Windows.Forms.Label pointsCount;
        private System.Windows.Forms.Label totalLabel;
        private System.Windows.Forms.Label convertedLabel;
        private System.Windows.Forms.Label PointsLabel;
        private System.Windows.Forms.Label convertedPoints;
        private System.Windows.Forms.Label elapsedTimeLabel;
        private System.Windows.Forms.Label remainingTimeLabel;
        private System.Windows.Forms.Label elapsedTime;
        private System.Windows.Forms.Label remainingTime;
    }
}
